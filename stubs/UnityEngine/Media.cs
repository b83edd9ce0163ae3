// Stand-in for Unity's camera, rendering and audio types (the engine is not here): they hold their values; nothing is
// drawn or heard. Camera.main is the enabled camera tagged "MainCamera". An AudioSource plays for its clip's length.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get { return GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
        }
    }

    public class Texture : Object { }
    public class Material : Object
    {
        public Texture mainTexture;
        public Color color = Color.white;
    }
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial = new Material();
    }
    public class MeshRenderer : Renderer { }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        bool playing, paused;
        float startedAt;
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool isPlaying
        {
            get { return playing && !paused && clip != null && (loop || Time.realtimeSinceStartup - startedAt < clip.length); }
        }
        public void Play() { playing = true; paused = false; startedAt = Time.realtimeSinceStartup; }
        public void Stop() { playing = paused = false; }
        public void Pause() { paused = true; }
    }
}
