// Stand-in for the game engine (namespace UnityEngine): components and assets that only hold data here
// (no rendering, no sound output), with time, input, the web request, the debug log and the attributes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Engine components and assets that only keep state: nothing is rendered or heard, and the
    /// host drives time, input, web replies and animation through internal or extra members such as
    /// Reset, BeginFrame, Advance and Answer.
    /// </summary>
    public class Material : Object
    {
        public Color color = Color.white;
        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            color = source.color;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material shared;
        [NonSerialized] bool owned;
        // As in the engine, reading material gives this renderer its own copy of the shared one.
        public Material material
        {
            get
            {
                if (shared != null && !owned)
                {
                    shared = new Material(shared);
                    owned = true;
                }
                return shared;
            }
            set
            {
                shared = value;
                owned = false;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class ParticleRenderer : Renderer
    {
        public float uvAnimationCycles = 1;
    }

    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        public Vector3[] vertices { get => (Vector3[])verts.Clone(); set => verts = (Vector3[])value.Clone(); }
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];
        public Color[] colors = new Color[0];
        public Vector3[] normals = new Vector3[0];

        public Mesh() { }
        internal Mesh(Mesh source)
        {
            name = source.name;
            verts = (Vector3[])source.verts.Clone();
            triangles = (int[])source.triangles.Clone();
            uv = (Vector2[])source.uv.Clone();
            colors = (Color[])source.colors.Clone();
            normals = (Vector3[])source.normals.Clone();
        }

        public void Clear()
        {
            verts = new Vector3[0];
            triangles = new int[0];
            uv = new Vector2[0];
            colors = new Color[0];
            normals = new Vector3[0];
        }

        public void RecalculateNormals()
        {
            normals = new Vector3[verts.Length];
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                Vector3 a = verts[triangles[i]], b = verts[triangles[i + 1]], c = verts[triangles[i + 2]];
                Vector3 n = Vector3.Cross(b - a, c - a);
                normals[triangles[i]] += n;
                normals[triangles[i + 1]] += n;
                normals[triangles[i + 2]] += n;
            }
            for (int i = 0; i < normals.Length; i++) normals[i] = normals[i].normalized;
        }
    }

    public class MeshFilter : Component
    {
        Mesh shared;
        [NonSerialized] bool owned;
        // Reading mesh gives this filter its own copy of the shared mesh, as in the engine.
        public Mesh mesh
        {
            get
            {
                if (shared != null && !owned)
                {
                    shared = new Mesh(shared);
                    owned = true;
                }
                return shared;
            }
            set
            {
                shared = value;
                owned = true;
            }
        }
        public Mesh sharedMesh { get => shared; set { shared = value; owned = false; } }
    }

    public class Camera : Behaviour
    {
        // The enabled camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Object o in FindObjectsOfType(typeof(Camera)))
                    if (((Camera)o).enabled && ((Camera)o).tag == "MainCamera") return (Camera)o;
                return null;
            }
        }
        // Camera space looks down -z, so the view's z axis is flipped against the transform's.
        public Matrix4x4 cameraToWorldMatrix => Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one) * Matrix4x4.Scale(new Vector3(1, 1, -1));
    }

    public class Projector : Behaviour
    {
        public int ignoreLayers;
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Matrix4x4> globals = new Dictionary<string, Matrix4x4>();
        public bool isSupported = true;
        /// <summary>
        /// Any name yields a new shader here, unlike Unity, which returns null for a shader it
        /// can't find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
        public static void SetGlobalMatrix(string propertyName, Matrix4x4 mat) => globals[propertyName] = mat;
        public static Matrix4x4 GetGlobalMatrix(string propertyName) =>
            globals.TryGetValue(propertyName, out Matrix4x4 m) ? m : Matrix4x4.identity;
    }

    public struct Particle
    {
        public Vector3 position;
        public Vector3 velocity;
        public float size;
        public float energy;
        public Color color;
    }

    /// <summary>
    /// emit, minEmission and maxEmission drive nothing here, and kept particles never move or lose
    /// energy, unlike Unity's legacy emitter, which spawns and ages them each frame.
    /// </summary>
    public class ParticleEmitter : Component
    {
        public bool emit;
        public float minEmission;
        public float maxEmission;
        List<Particle> kept = new List<Particle>();

        public int particleCount => kept.Count;
        public Particle[] particles { get => kept.ToArray(); set => kept = new List<Particle>(value); }
        public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color) =>
            kept.Add(new Particle { position = pos, velocity = velocity, size = size, energy = energy, color = color });
    }

    public enum WrapMode { Default, Once, Loop, PingPong, ClampForever }
    public enum AnimationBlendMode { Blend, Additive }

    public class AnimationClip : Object
    {
        public float length;
    }

    [Serializable]
    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public int layer;
        public WrapMode wrapMode;
        public AnimationBlendMode blendMode;
        public float weight = 1;
        public float speed = 1;
        public bool enabled;
        public float time;
        public float length => clip != null ? clip.length : 0;
        public float normalizedTime { get => length > 0 ? time / length : 0; set => time = value * length; }
    }

    // Plays the clips that the level adds: one clip per layer at a time, and a queue after it.
    public class Animation : Behaviour
    {
        List<AnimationState> states = new List<AnimationState>();
        List<string> queued = new List<string>();

        public AnimationState this[string name] => states.Find(s => s.name == name);
        public bool IsPlaying(string name) => this[name] != null && this[name].enabled;

        public void AddClip(AnimationClip clip, string newName) => states.Add(new AnimationState { name = newName, clip = clip });

        public void CrossFade(string name) => CrossFade(name, 0.3f);
        /// <summary>
        /// fadeLength is ignored: the state switches on at once and the layer's other states switch
        /// off, where Unity blends their weights over that time.
        /// </summary>
        public void CrossFade(string name, float fadeLength)
        {
            AnimationState state = this[name];
            if (state == null)
            {
                Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!");
                return;
            }
            foreach (AnimationState s in states)
                if (s.layer == state.layer && s != state) s.enabled = false;
            queued.RemoveAll(q => this[q].layer == state.layer);
            if (!state.enabled) state.time = 0;
            state.enabled = true;
        }

        public AnimationState CrossFadeQueued(string name, float fadeLength)
        {
            AnimationState state = this[name];
            if (state == null) return null;
            if (states.Exists(s => s.enabled && s.layer == state.layer)) queued.Add(name);
            else CrossFade(name, fadeLength);
            return state;
        }

        internal void Advance(float dt)
        {
            foreach (AnimationState s in states.ToArray())
            {
                if (!s.enabled) continue;
                s.time += dt * s.speed;
                if (s.length <= 0 || s.time < s.length) continue;
                // PingPong wraps like Loop here, unlike Unity, which plays the clip backwards on
                // alternate passes.
                if (s.wrapMode == WrapMode.Loop || s.wrapMode == WrapMode.PingPong) s.time %= s.length;
                else if (s.wrapMode == WrapMode.ClampForever) s.time = s.length;
                else
                {
                    s.enabled = false;
                    s.time = 0;
                    string next = queued.Find(q => this[q].layer == s.layer);
                    if (next != null)
                    {
                        queued.Remove(next);
                        this[next].time = 0;
                        this[next].enabled = true;
                    }
                }
            }
        }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool playOnAwake = true;
        /// <summary>
        /// isPlaying stays true after the clip's length has passed, unlike Unity, where a
        /// non-looping source stops when its clip ends.
        /// </summary>
        [NonSerialized] bool playing;
        public bool isPlaying => playing && clip;

        public void Play() => playing = true;

        // As in the engine: a temporary object with its own source, removed when the clip is over.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => PlayClipAtPoint(clip, position, 1);
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            if (!clip) return;
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            var source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
            Destroy(go, clip.length);
        }
    }

    public class TextAsset : Object
    {
        public readonly string text;
        public TextAsset(string text) { this.text = text; }
    }

    public class GUITexture : Behaviour { }

    public static class SystemInfo
    {
        /// <summary>
        /// Fixed names, where Unity reports the actual graphics device.
        /// </summary>
        public static string graphicsDeviceName = "Stand-in Graphics";
        public static string graphicsDeviceVendor = "Stand-in";
    }

    public static class Application
    {
        /// <summary>
        /// Always false here; Unity gives true when running in the editor.
        /// </summary>
        public static bool isEditor => false;
    }

    public static class Gizmos
    {
        public static void DrawIcon(Vector3 center, string name) { }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void Log(object message, Object context) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogWarning(object message, Object context) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogError(object message, Object context) => Console.WriteLine("Error: " + message);
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class Time
    {
        static float scale = 1;
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float fixedTime { get; internal set; }
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale { get => scale; set => scale = Mathf.Max(0, value); }
        internal static void Reset()
        {
            time = fixedTime = 0;
            deltaTime = 0;
            scale = 1;
            fixedDeltaTime = 0.02f;
        }
    }

    // Axes hold what the host set; a key is down for the one frame after the host pressed it.
    public static class Input
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly HashSet<string> pressed = new HashSet<string>();
        static readonly HashSet<string> down = new HashSet<string>();

        /// <summary>
        /// An unknown axis gives 0 here, unlike Unity, which throws an ArgumentException for an
        /// axis not set up in the input settings.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;
        public static bool GetKeyDown(string name) => down.Contains(name);

        internal static void BeginFrame()
        {
            down.Clear();
            down.UnionWith(pressed);
            pressed.Clear();
        }
        internal static void Reset()
        {
            axes.Clear();
            pressed.Clear();
            down.Clear();
        }
    }

    // A web request: it carries a text or an error and is done once answered.
    public class WWW
    {
        public string text = "";
        public string error;
        public bool isDone;
        /// <summary>
        /// The URL is ignored and nothing is fetched; the request finishes only when the host calls
        /// Answer, unlike Unity, which downloads it.
        /// </summary>
        public WWW(string url) { }
        public void Answer(string text, string error)
        {
            this.text = text ?? "";
            this.error = error;
            isDone = true;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent) { }
    }
}
