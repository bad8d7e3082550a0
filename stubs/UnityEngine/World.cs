// Stand-in for the game engine (namespace UnityEngine): the player loop. It runs the scripts' message
// methods, coroutines, destruction and cloning as the engine does, and the host drives it frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs the player loop that the host drives one frame per Step. Time advances and pending
    /// Start calls run. Then zero or more fixed steps run FixedUpdate, physics, queued contacts and
    /// fixed-step coroutines. After that come Update, coroutines, animations, LateUpdate,
    /// OnPreRender, OnGUI and the destroys that are due. Message methods are looked up by name
    /// through reflection and cached per type. AddComponent, SetActive, SetEnabled, Instantiate and
    /// Destroy send Awake, OnEnable and OnDisable as they change state, and the yield classes hold
    /// what a coroutine waits on.
    /// </summary>
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool done;
        internal object waitFor;
        internal float resumeAt;
        internal int yieldFrame;
    }

    internal static class World
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> destroyAt = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        // Contacts from the host, delivered as the engine delivers them: after a fixed step's physics.
        internal static readonly List<Action> contacts = new List<Action>();
        internal static readonly List<Action> stays = new List<Action>();
        internal static int frame;

        /// <summary>
        /// Only the object's own activeSelf is tested here, so scripts under an inactive parent
        /// still get Update and keep their coroutines. AddComponent and Instantiate likewise wake
        /// components by the object's own flag. Unity goes by activeInHierarchy in all of these
        /// cases.
        /// </summary>
        internal static bool InScene(GameObject g) => !g.destroyed && g.activeSelf && !g.IsAsset;
        // What is to be destroyed at the end of the frame gets no more calls.
        static bool Runs(MonoBehaviour b) => !b.destroyed && !b.doomed && b.enabledFlag && b.awoken && InScene(b.go) && !Doomed(b.go.transform);
        static bool Doomed(Transform t) => t != null && (t.go.doomed || Doomed(t.p));

        internal static void Reset()
        {
            foreach (GameObject g in objects.ToArray())
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
            }
            objects.Clear();
            scripts.Clear();
            coroutines.Clear();
            destroyAt.Clear();
            contacts.Clear();
            stays.Clear();
            frame = 0;
            Time.Reset();
            Input.Reset();
            GUI.Reset();
            Physics.gravity = new Vector3(0, -9.81f, 0);
            Random.seed = 0;
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) { found = m; break; }
                if (found != null) break;
            }
            methods[(type, name)] = found;
            return found;
        }

        // Calls a message method; one that returns IEnumerator is started as a coroutine. A script's
        // exception is logged and the loop goes on, as in the engine.
        internal static bool Call(MonoBehaviour b, string name, object arg = null, bool hasArg = false)
        {
            MethodInfo m = Method(b.GetType(), name);
            if (m == null) return false;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = Array.Empty<object>();
            if (ps.Length == 1)
            {
                if (!hasArg) return false;
                Type pt = ps[0].ParameterType;
                if (arg != null && !pt.IsInstanceOfType(arg))
                {
                    if (arg is IConvertible && pt.IsPrimitive) arg = Convert.ChangeType(arg, pt);
                    else return false;
                }
                args = new[] { arg };
            }
            object result;
            try { result = m.Invoke(b, args); }
            catch (TargetInvocationException e)
            {
                Host.Exception(e.InnerException);
                return true;
            }
            // Any message method that returns IEnumerator starts a coroutine here, Update and
            // OnGUI included. Unity runs only some messages, such as Start, as coroutines.
            if (result is IEnumerator routine) StartCoroutine(b, routine);
            return true;
        }

        internal static void SendMessage(GameObject go, string name, object value, SendMessageOptions options)
        {
            if (!InScene(go)) return;
            bool received = false;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour b && !b.destroyed) received |= Call(b, name, value, true);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = go;
            go.components.Add(c);
            if (c is MonoBehaviour b) scripts.Add(b);
            if (go.activeSelf && !go.IsAsset) Wake(c);
            return c;
        }

        static void Wake(Component c)
        {
            if (c.destroyed) return;
            if (!c.awoken)
            {
                c.awoken = true;
                if (c is MonoBehaviour b0)
                {
                    FillSerialized(b0);
                    Call(b0, "Awake");
                }
            }
            if (c is Behaviour b && !b.destroyed && b.enabledFlag && b.go.activeSelf) Enable(b);
        }

        // A script gets OnEnable; a source with a clip that plays on awake starts, as the engine's does.
        static void Enable(Behaviour b)
        {
            if (b is MonoBehaviour m) Call(m, "OnEnable");
            else if (b is AudioSource a && a.playOnAwake && a.clip) a.Play();
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.destroyed || go.dying || go.activeSelf == value) return;
            go.activeSelf = value;
            if (go.IsAsset) return;
            // Children are not visited here: activating or deactivating a parent wakes or disables
            // only its own components. Unity also sends Awake, OnEnable or OnDisable to the
            // scripts of children that are active themselves.
            foreach (Component c in go.components.ToArray())
            {
                if (value) Wake(c);
                else if (c is MonoBehaviour b && b.enabledFlag && b.awoken && !b.destroyed)
                {
                    Call(b, "OnDisable");
                    StopCoroutines(b);
                }
            }
        }

        internal static void SetEnabled(Behaviour b, bool value)
        {
            if (b.enabledFlag == value) return;
            b.enabledFlag = value;
            if (b.destroyed || !b.awoken || !InScene(b.go)) return;
            if (value) Enable(b);
            else if (b is MonoBehaviour m) Call(m, "OnDisable");
        }

        internal static Object[] FindAll(Type type)
        {
            var found = new List<Component>();
            foreach (GameObject g in objects)
                if (InScene(g))
                    foreach (Component c in g.components)
                        if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
            return GameObject.Typed(type, found);
        }

        // ---- destruction ----
        internal static void Destroy(Object o, float delay)
        {
            if (!Object.Alive(o)) return;
            destroyAt.Add(new KeyValuePair<Object, float>(o, delay > 0 ? Time.time + delay : float.NegativeInfinity));
            o.doomed |= delay <= 0;
        }

        /// <summary>
        /// A Transform passed here is only marked destroyed, with no message. Unity refuses to
        /// destroy a Transform and logs an error.
        /// </summary>
        internal static void DestroyNow(Object o)
        {
            if (!Object.Alive(o)) return;
            if (o is GameObject go)
            {
                var all = new List<GameObject>();
                Gather(go, all);
                foreach (GameObject g in all)
                {
                    g.dying = true;
                    bool wasActive = g.activeSelf && !g.IsAsset;
                    g.activeSelf = false;
                    foreach (Component c in g.components.ToArray())
                        if (wasActive && c is MonoBehaviour b && b.enabledFlag && b.awoken && !b.destroyed) Call(b, "OnDisable");
                }
                go.transform.parent?.kids.Remove(go.transform);
                foreach (GameObject g in all)
                {
                    // Scripts get OnDisable but never OnDestroy here, whether a whole object or a
                    // single component is destroyed. Unity also sends OnDestroy to scripts that
                    // have been awoken.
                    foreach (Component c in g.components) Forget(c);
                    g.destroyed = true;
                    objects.Remove(g);
                }
            }
            else if (o is Component c && !(o is Transform))
            {
                if (c is MonoBehaviour b && b.enabledFlag && b.awoken && InScene(b.go)) Call(b, "OnDisable");
                Forget(c);
                c.go.components.Remove(c);
            }
            else o.destroyed = true;
        }

        static void Gather(GameObject g, List<GameObject> all)
        {
            all.Add(g);
            foreach (Transform t in g.transform) Gather(t.gameObject, all);
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour b)
            {
                scripts.Remove(b);
                StopCoroutines(b);
            }
        }

        // ---- cloning ----
        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject root = original is Component oc ? oc.gameObject : original as GameObject;
            if (root == null) throw new ArgumentException("Instantiate takes a GameObject or a Component");
            var map = new Dictionary<Object, Object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject clone = CloneTree(root, null, map, pairs);
            clone.name = root.name + "(Clone)";
            foreach (KeyValuePair<Component, Component> pair in pairs) CopyFields(pair.Key, pair.Value, map);
            clone.transform.position = position ?? root.transform.position;
            clone.transform.rotation = rotation ?? root.transform.rotation;
            var all = new List<GameObject>();
            Gather(clone, all);
            foreach (GameObject g in all)
                if (g.activeSelf)
                    foreach (Component c in g.components.ToArray()) Wake(c);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var g = new GameObject(source.name) { tag = source.tag, layer = source.layer, activeSelf = source.activeSelf };
            map[source] = g;
            Transform t = g.transform, st = source.transform;
            map[st] = t;
            t.p = parent;
            parent?.kids.Add(t);
            t.lp = st.lp;
            t.lr = st.lr;
            t.ls = st.ls;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = g;
                g.components.Add(n);
                if (n is MonoBehaviour b) scripts.Add(b);
                if (c is Behaviour cb) ((Behaviour)n).enabledFlag = cb.enabledFlag;
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (Transform child in st) CloneTree(child.gameObject, t, map, pairs);
            return g;
        }

        // Serialized fields are copied: a script's public fields, all of an engine component's own
        // data. References into the cloned hierarchy point to the clones.
        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
        {
            Type type = from.GetType();
            bool engine = type.Namespace == "UnityEngine";
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                 && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f, engine)) continue;
                    f.SetValue(to, Copy(f.GetValue(from), map, depth));
                }
            }
        }

        static bool Serialized(FieldInfo f, bool engine) =>
            !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && !f.IsStatic
            && (engine || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType);

        // The engine's loading never leaves a serialized array, list, string or plain class empty.
        static void FillSerialized(MonoBehaviour b)
        {
            for (Type t = b.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f, false) || f.GetValue(b) != null || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                    Type ft = f.FieldType;
                    if (ft.IsArray) f.SetValue(b, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft == typeof(string)) f.SetValue(b, "");
                    else if (ft.GetConstructor(Type.EmptyTypes) != null) f.SetValue(b, Activator.CreateInstance(ft));
                }
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsDefined(typeof(SerializableAttribute), false);
        }

        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        static object Copy(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null || value is string || value.GetType().IsValueType) return value;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array array)
            {
                Array a = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < a.Length; i++) a.SetValue(Copy(array.GetValue(i), map, depth + 1), i);
                return a;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var l = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) l.Add(Copy(item, map, depth + 1));
                return l;
            }
            if (depth > 8) return value;
            object clone = memberwiseClone.Invoke(value, null);
            CopyFields(value, clone, map, depth + 1);
            return clone;
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { routine = routine, owner = owner };
            Advance(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e)
            {
                Host.Exception(e);
                more = false;
            }
            if (!more)
            {
                co.done = true;
                return;
            }
            co.waitFor = co.routine.Current;
            co.yieldFrame = frame;
            if (co.waitFor is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
        }

        static void StopCoroutines(MonoBehaviour b)
        {
            foreach (Coroutine co in coroutines)
                if (co.owner == (object)b) co.done = true;
        }

        static void ResumeCoroutines(bool fixedStep)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (!Object.Alive(co.owner) || !co.owner.go.activeSelf)
                {
                    co.done = true;
                    continue;
                }
                bool ready;
                if (co.waitFor is WaitForFixedUpdate) ready = fixedStep;
                else if (fixedStep) ready = false;
                else if (co.waitFor is WaitForSeconds) ready = frame > co.yieldFrame && Time.time >= co.resumeAt;
                else if (co.waitFor is Coroutine inner) ready = inner.done;
                else if (co.waitFor is WWW www) ready = www.isDone && frame > co.yieldFrame;
                else ready = frame > co.yieldFrame;
                if (ready) Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- the frame ----
        static void Each(string method)
        {
            foreach (MonoBehaviour b in scripts.ToArray())
                if (b.started && Runs(b)) Call(b, method);
        }

        static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour b in scripts.ToArray())
                    if (!b.started && Runs(b))
                    {
                        b.started = any = true;
                        Call(b, "Start");
                    }
            }
        }

        internal static void Step(float realDelta)
        {
            frame++;
            Input.BeginFrame();
            float dt = realDelta * Time.timeScale;
            Time.time += dt;
            RunStarts();
            bool stepped = false;
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                stepped = true;
                Time.fixedTime += Time.fixedDeltaTime;
                float frameTime = Time.time;
                Time.time = Time.fixedTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Each("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                Action[] now = contacts.ToArray();
                contacts.Clear();
                foreach (Action contact in now) contact();
                foreach (Action stay in stays.ToArray()) stay();
                ResumeCoroutines(true);
                Time.time = frameTime;
            }
            if (stepped) stays.Clear();
            Time.deltaTime = dt;
            RunStarts();
            Each("Update");
            ResumeCoroutines(false);
            foreach (Object a in FindAll(typeof(Animation))) ((Animation)a).Advance(dt);
            Each("LateUpdate");
            foreach (Object c in FindAll(typeof(Camera)))
                if (((Camera)c).enabled)
                    foreach (Component s in ((Camera)c).gameObject.components.ToArray())
                        if (s is MonoBehaviour b && b.started && Runs(b)) Call(b, "OnPreRender");
            GUI.BeginFrame();
            Each("OnGUI");
            GUI.EndFrame();
            foreach (KeyValuePair<Object, float> d in destroyAt.ToArray())
                if (d.Value <= Time.time)
                {
                    destroyAt.Remove(d);
                    DestroyNow(d.Key);
                }
        }
    }

    // The host's part: what the program around the engine (the example, the tests) does to drive it.
    public static class Host
    {
        public static float FrameTime = 1f / 30f;
        public static readonly List<Exception> Exceptions = new List<Exception>();

        public static void Reset()
        {
            World.Reset();
            Exceptions.Clear();
        }
        public static void MarkPrefab(GameObject prefab) => prefab.prefabMark = true;
        public static void Step() => World.Step(FrameTime);
        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 1e-4f; t += FrameTime) Step();
        }

        public static void SetAxis(string name, float value) => Input.axes[name] = value;
        public static void PressKey(string name) => Input.pressed.Add(name);
        // Clicks a button by its text in the next frame; false when no such button was drawn.
        public static bool Click(string text)
        {
            GUI.click = text;
            Step();
            bool clicked = GUI.click == null;
            GUI.click = null;
            return clicked;
        }
        public static string ScreenText => string.Join("\n", GUI.lastFrame);

        public static GameObject Find(string name) => GameObject.Find(name);

        // Contacts, the physics engine's part: each side gets its message with the other side's data,
        // after the physics of the next fixed step. A stay lasts through the fixed steps of one frame.
        public static void Collide(GameObject a, GameObject b, float speed) => World.contacts.Add(() => Contact("OnCollisionEnter", a, b, speed));
        public static void CollideStay(GameObject a, GameObject b) => World.stays.Add(() => Contact("OnCollisionStay", a, b, 0));
        public static void Trigger(GameObject trigger, GameObject other) => World.contacts.Add(() => TriggerContact("OnTriggerEnter", trigger, other));
        public static void TriggerExit(GameObject trigger, GameObject other) => World.contacts.Add(() => TriggerContact("OnTriggerExit", trigger, other));
        public static void ControllerHit(GameObject controller, GameObject other) => World.contacts.Add(() => ControllerContact(controller, other));
        public static void BreakJoint(Joint joint, float force) => World.contacts.Add(() =>
        {
            joint.gameObject.SendMessage("OnJointBreak", force, SendMessageOptions.DontRequireReceiver);
            Object.Destroy(joint);
        });

        static void ControllerContact(GameObject controller, GameObject other)
        {
            Collider c = other.collider;
            var hit = new ControllerColliderHit
            {
                controller = (CharacterController)controller.GetComponent(typeof(CharacterController)),
                collider = c,
                rigidbody = c != null ? c.attachedRigidbody : other.rigidbody,
                point = other.transform.position,
                normal = (controller.transform.position - other.transform.position).normalized
            };
            controller.SendMessage("OnControllerColliderHit", hit, SendMessageOptions.DontRequireReceiver);
        }

        // A runs into B head-on, along A's heading.
        static void Contact(string message, GameObject a, GameObject b, float speed)
        {
            Vector3 dir = a.transform.forward;
            Contact(message, a, b, dir * speed, (a.transform.position + b.transform.position) * 0.5f, -dir);
        }

        // velocity is a's against b, normal points towards a. Each side's relativeVelocity is the other's
        // velocity against it, so it points towards it: a gets -velocity, b gets velocity.
        internal static void Contact(string message, GameObject a, GameObject b, Vector3 velocity, Vector3 point, Vector3 normal)
        {
            Collider ca = a.collider, cb = b.collider;
            Deliver(message, ca, a, new Collision(cb, b, -velocity, new ContactPoint(ca, point, normal)));
            Deliver(message, cb, b, new Collision(ca, a, velocity, new ContactPoint(cb, point, -normal)));
        }

        static void TriggerContact(string message, GameObject trigger, GameObject other)
        {
            Collider ct = trigger.collider, co = other.collider;
            if (ct == null || co == null) return;
            Deliver(message, ct, trigger, co);
            Deliver(message, co, other, ct);
        }

        // The engine tells the collider's object and the object of the rigidbody it belongs to.
        static void Deliver(string message, Collider own, GameObject go, object data)
        {
            go.SendMessage(message, data, SendMessageOptions.DontRequireReceiver);
            Rigidbody body = own != null ? own.attachedRigidbody : null;
            if (body != null && body.gameObject != go) body.gameObject.SendMessage(message, data, SendMessageOptions.DontRequireReceiver);
        }

        internal static void Exception(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }
    }
}
