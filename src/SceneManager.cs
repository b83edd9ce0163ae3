/*
 * A scene-loading singleton whose Play method loads the "Race02" scene directly.
 */
using UnityEngine;

public class SceneManager : Singleton<SceneManager>
{
    private void Awake()
    {
    }

    public void LoadScene(string sceneName)
    {
    }

    public void Play()
    {
        Application.LoadLevel("Race02");
    }
}
