// Stand-in for Unity's engine components: Camera, Animator, AudioSource and AudioClip, the
// renderers, TextMesh, CanvasGroup, Sprite, Texture2D, TextAsset and GUI. They keep their values;
// nothing is drawn or heard, each Play is reported.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float farClipPlane = 1000;
        public float aspect => (float)Screen.width / Screen.height;
        /// <summary>
        /// Only the tag is checked here, so a disabled Camera still counts, whereas Unity's
        /// Camera.main gives the first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();

        // Orthographic: z is the distance from the camera.
        public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z));
        /// <summary>
        /// Here and in WorldToScreenPoint only the camera's position counts and its rotation is
        /// ignored, whereas Unity maps points through the camera's whole transform.
        /// </summary>
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            var c = transform.position;
            return new Vector3(c.x + (v.x - 0.5f) * 2 * orthographicSize * aspect, c.y + (v.y - 0.5f) * 2 * orthographicSize, c.z + v.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var c = transform.position;
            return new Vector3(((w.x - c.x) / (2 * orthographicSize * aspect) + 0.5f) * Screen.width,
                ((w.y - c.y) / (2 * orthographicSize) + 0.5f) * Screen.height, w.z - c.z);
        }
    }

    // The clip is a list of events (time, method, optional argument) sent to the object's
    // scripts as scaled time passes, times speed.
    public class AnimationEvent
    {
        public float time;
        public string method;
        public object argument;
    }

    // A position key of the clip ({"time": t, "position": [x, y, z]}): while the animator is
    // enabled the clip sets the local position, linear between keys, as a position curve does.
    public class PositionKey
    {
        public float time;
        public Vector3 position;
    }

    public class Animator : Behaviour
    {
        public float speed = 1;
        public List<AnimationEvent> events = new List<AnimationEvent>();
        public List<PositionKey> positions = new List<PositionKey>();
        internal float clock;
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        /// <summary>
        /// SetBool only stores the value and nothing here reads it, whereas in Unity parameters
        /// drive the controller's transitions.
        /// </summary>
        public void SetBool(string name, bool value) => bools[name] = value;

        internal void Tick()
        {
            if (!enabled || events.Count + positions.Count == 0) return;
            float from = clock;
            clock += Time.deltaTime * speed;
            foreach (var e in events.Where(e => e.time > from && e.time <= clock).ToList())
            {
                if (destroyed || !enabled) return;
                Engine.SendMessage(gameObject, e.method, e.argument, true);
            }
            if (positions.Count > 0) transform.localPosition = PositionAt(clock);
        }
        Vector3 PositionAt(float t)
        {
            int next = positions.FindIndex(k => k.time > t);
            if (next <= 0) return positions[next < 0 ? positions.Count - 1 : 0].position;
            var a = positions[next - 1];
            var b = positions[next];
            return Vector3.Lerp(a.position, b.position, (t - a.time) / (b.time - a.time));
        }
    }

    // Every clip lasts one second.
    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute;
        public float volume = 1;
        bool playing;
        float startedAt;
        public bool isPlaying => playing && clip != null && (loop || Time.unscaledTime - startedAt < 1);
        public void Play()
        {
            if (clip == null) return;
            playing = true;
            startedAt = Time.unscaledTime;
            Host.Report("[audio] " + clip.name + (loop ? " (loop)" : ""));
        }
        public void Stop() => playing = false;
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Material
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
        internal override void AfterClone(Func<Object, Object> map) => material = new Material { color = material.color };
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TrailRenderer : Renderer
    {
        public float time;
    }

    public class ParticleEmitter : Component
    {
        public bool emit = true;
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public enum TextureFormat { RGB24 }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { }
        /// <summary>
        /// ReadPixels, SetPixel and Apply do nothing and the texture holds no pixels, unlike Unity,
        /// which copies screen pixels, writes them and uploads them.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
        public void SetPixel(int x, int y, Color color) { }
        public void Apply() { }
    }

    public static class GUI
    {
        public static Color color = Color.white;
        public static void DrawTexture(Rect position, Texture2D image) { }
    }
}
