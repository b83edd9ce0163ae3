using UnityEngine;

/// <summary>
/// Start and Update are empty, so attaching this has no per-frame effect.
/// </summary>
public class Game : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
