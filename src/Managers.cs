/*
 * Gives static access to the game's singletons and keeps its own object alive across scene loads.
 * AdManager is not reached as a singleton: it is taken from this object in Awake, so Ad stays null
 * until then.
 */
using UnityEngine;

public class Managers : MonoBehaviour
{
    public static bool CHEAT = false;

    public static RaceManager Race { get { return RaceManager.Instance; } }
    public static AudioManager Audio { get { return AudioManager.Instance; } }
    public static GameManager Game { get { return GameManager.Instance; } }
    public static ProgressManager Progress { get { return ProgressManager.Instance; } }
    public static LanguageManager Language { get { return LanguageManager.Instance; } }
    public static GameOpsManager GameOps { get { return GameOpsManager.Instance; } }
    public static AchievementsManager Achievements { get { return AchievementsManager.Instance; } }
    public static NativeManager Native { get { return NativeManager.Instance; } }
    public static AdManager Ad { get; private set; }

    public static bool isWebPlayer { get { return Application.isWebPlayer; } }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        Ad = GetComponent<AdManager>();
    }
}
