// Stand-in for the game engine (namespace UnityEngine): objects, game objects, components and transforms.
// Not the engine: it keeps the object model and hands the lifecycle to World.cs; nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Objects keep an instance id and a destroyed flag that makes them compare equal to null.
    /// Destruction, instantiation, searching, activation, adding components, messages and
    /// coroutines are handed to World. Each GameObject is built with a Transform as its first
    /// component and adds itself to World.objects. Transform keeps the parent and child links that
    /// the child searches and the world-space properties walk.
    /// </summary>
    public class Object
    {
        static int nextId;
        [NonSerialized] internal bool destroyed, doomed;
        [NonSerialized] readonly int id = ++nextId;
        [NonSerialized] string objectName = "";

        public virtual string name { get => objectName; set => objectName = value; }
        public int GetInstanceID() => id;

        // A destroyed object counts as null, as the engine's objects do.
        internal static bool Alive(Object o) => (object)o != null && !o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool la = Alive(a), lb = Alive(b);
            return la && lb ? ReferenceEquals(a, b) : la == lb;
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => id;
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static void Destroy(Object o) => World.Destroy(o, 0f);
        public static void Destroy(Object o, float t) => World.Destroy(o, t);
        public static void DestroyImmediate(Object o) => World.DestroyNow(o);
        /// <summary>
        /// The allowDestroyingAssets flag is ignored here, while Unity refuses to destroy an asset
        /// unless it is true.
        /// </summary>
        public static void DestroyImmediate(Object o, bool allowDestroyingAssets) => World.DestroyNow(o);
        public static Object Instantiate(Object original) => World.Instantiate(original, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            World.Instantiate(original, position, rotation);
        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }
        public static Object[] FindObjectsOfType(Type type) => World.FindAll(type);
        /// <summary>
        /// This is an empty body: Unity keeps the target alive across scene loads, and this stub
        /// does nothing with it.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf = true;
        internal bool prefabMark;
        internal bool dying;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            var t = new Transform();
            t.go = this;
            components.Add(t);
            World.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool active { get => activeSelf; set => World.SetActive(this, value); }
        // True for a prefab and everything under it: an asset gets no lifecycle and is not found.
        internal bool IsAsset
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.gameObject.prefabMark) return true;
                return false;
            }
        }

        public void SetActiveRecursively(bool state)
        {
            active = state;
            foreach (Transform child in transform) child.gameObject.SetActiveRecursively(state);
        }

        public Component AddComponent(Type type) => World.AddComponent(this, type);
        public T AddComponent<T>() where T : Component => (T)World.AddComponent(this, typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));

        public Component GetComponentInChildren(Type type)
        {
            Component[] all = GetComponentsInChildren(type);
            return all.Length > 0 ? all[0] : null;
        }
        public Component[] GetComponentsInChildren(Type type) => GetComponentsInChildren(type, false);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var found = new List<Component>();
            Collect(this, type, includeInactive, found);
            return Typed(type, found);
        }
        public T[] GetComponentsInChildren<T>() where T : Component => (T[])GetComponentsInChildren(typeof(T));

        static void Collect(GameObject go, Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !go.activeSelf) return;
            foreach (Component c in go.components)
                if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
            foreach (Transform child in go.transform) Collect(child.gameObject, type, includeInactive, found);
        }

        // The arrays carry the asked type, so the scripts can cast them with "as T[]".
        internal static Component[] Typed(Type type, List<Component> list)
        {
            Array a = Array.CreateInstance(type, list.Count);
            for (int i = 0; i < list.Count; i++) a.SetValue(list[i], i);
            return a as Component[] ?? list.ToArray();
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options) => World.SendMessage(this, methodName, value, options);

        public Rigidbody rigidbody => (Rigidbody)GetComponent(typeof(Rigidbody));
        public Collider collider => (Collider)GetComponent(typeof(Collider));
        public Renderer renderer => (Renderer)GetComponent(typeof(Renderer));
        public Animation animation => (Animation)GetComponent(typeof(Animation));
        public AudioSource audio => (AudioSource)GetComponent(typeof(AudioSource));
        public Camera camera => (Camera)GetComponent(typeof(Camera));

        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            World.objects.FindAll(g => g.tag == tag && World.InScene(g)).ToArray();
        /// <summary>
        /// Names are matched whole, so a path such as "a/b" finds nothing here, while Unity's
        /// GameObject.Find walks such a path down the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => World.objects.Find(g => g.name == name && World.InScene(g));
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        [NonSerialized] internal bool awoken, started;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }

        public Component GetComponent(Type type) => go.GetComponent(type);
        public T GetComponent<T>() where T : Component => go.GetComponent<T>();
        public Component GetComponentInChildren(Type type) => go.GetComponentInChildren(type);
        public Component[] GetComponentsInChildren(Type type) => go.GetComponentsInChildren(type);
        public T[] GetComponentsInChildren<T>() where T : Component => go.GetComponentsInChildren<T>();

        public Rigidbody rigidbody => go.rigidbody;
        public Collider collider => go.collider;
        public Renderer renderer => go.renderer;
        public Animation animation => go.animation;
        public AudioSource audio => go.audio;
        public Camera camera => go.camera;
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool enabledFlag = true;
        public bool enabled { get => enabledFlag; set => World.SetEnabled(this, value); }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => World.StartCoroutine(this, routine);
        public Coroutine StartCoroutine_Auto(IEnumerator routine) => World.StartCoroutine(this, routine);
    }

    public class Transform : Component, IEnumerable
    {
        internal Vector3 lp;
        internal Quaternion lr = Quaternion.identity;
        internal Vector3 ls = Vector3.one;
        [NonSerialized] internal Transform p;
        [NonSerialized] internal readonly List<Transform> kids = new List<Transform>();

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }
        public Vector3 position
        {
            get => p == null ? lp : p.TransformPoint(lp);
            set => lp = p == null ? value : p.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => p == null ? lr : p.rotation * lr;
            set => lr = p == null ? value : Quaternion.Inverse(p.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 forward => rotation * Vector3.forward;

        // Setting the parent keeps the world position and rotation, as the engine does.
        public Transform parent
        {
            get => p;
            set
            {
                for (Transform t = value; t != null; t = t.p)
                    if (t == this) return;
                Vector3 wp = position;
                Quaternion wr = rotation;
                p?.kids.Remove(this);
                p = value;
                p?.kids.Add(this);
                position = wp;
                rotation = wr;
            }
        }
        public Transform root => p == null ? this : p.root;
        public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();

        // A name finds a direct child; "a/b" walks down the path.
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.kids.Find(k => k.go.name == part && !k.destroyed);
                if (t == null) return null;
            }
            return t;
        }

        public Vector3 TransformPoint(Vector3 v)
        {
            Vector3 local = lp + lr * Vector3.Scale(ls, v);
            return p == null ? local : p.TransformPoint(local);
        }
        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));
        public Vector3 InverseTransformPoint(Vector3 v)
        {
            Vector3 local = (p == null ? v : p.InverseTransformPoint(v)) - lp;
            local = Quaternion.Inverse(lr) * local;
            return new Vector3(local.x / ls.x, local.y / ls.y, local.z / ls.z);
        }
        public Vector3 TransformDirection(Vector3 v) => rotation * v;
        public Vector3 TransformDirection(float x, float y, float z) => rotation * new Vector3(x, y, z);
        public Vector3 InverseTransformDirection(Vector3 v) => Quaternion.Inverse(rotation) * v;

        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
        public void LookAt(Transform target, Vector3 worldUp) => LookAt(target.position, worldUp);
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(dir, worldUp);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle) => lr = lr * Quaternion.Euler(xAngle, yAngle, zAngle);
        public void Rotate(Vector3 eulerAngles) => Rotate(eulerAngles.x, eulerAngles.y, eulerAngles.z);
    }
}
