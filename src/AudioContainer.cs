using System.Collections.Generic;
using UnityEngine;

public class AudioContainer : MonoBehaviour
{
    public List<AudioClip> Clips = new List<AudioClip>();

    public AudioClip ClipByName(string clipName)
    {
        return Clips.Find(c => c.name == clipName);
    }
}
