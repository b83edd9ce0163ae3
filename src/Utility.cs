/*
 * Static helpers: a path under Unity's persistent data folder, switching an object or its direct
 * children on or off, and seconds as m:ss text.
 */
using System.IO;
using UnityEngine;

public static class Utility
{
    public static string FilePath(string name)
    {
        return Path.Combine(Application.persistentDataPath, name);
    }

    public static void SetActive(GameObject go, bool active)
    {
        go.SetActive(active);
    }

    public static void SetActiveChildren(GameObject go, bool active)
    {
        foreach (Transform child in go.transform)
            child.gameObject.SetActive(active);
    }

    // m:ss
    public static string FormatedTimeString(float seconds)
    {
        // Drops the fraction first, so 125.9 seconds gives 2:05.
        int s = (int)seconds;
        return string.Format("{0}:{1:00}", s / 60, s % 60);
    }
}
