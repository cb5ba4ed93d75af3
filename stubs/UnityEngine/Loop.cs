// A plain stand-in for the Unity engine, written for this game; not Unity's code.
// The frame loop, messages, coroutines, Invoke, Instantiate's cloning, scenes, Time and Application.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// The host's handle on the engine (not Unity API; only host/ and tests call it):
    /// RegisterScene(name, build) registers a builder that creates a scene's objects;
    /// LoadScene(name) destroys every scene object (OnDestroy runs), resets timeSinceLevelLoad and runs
    /// the builder (at the end of the frame when a script asks during a frame, at once otherwise);
    /// SceneName is the loaded scene; Step() runs one frame of 0.02 s, Run(frames) several;
    /// QuitRequested is set by Application.Quit; OpenedUrls lists what
    /// Application.OpenURL received; Reset() destroys all objects and clears scenes, Input, PlayerPrefs,
    /// Time and the quit flag.
    /// CreatePrefab(name) makes a GameObject outside the running scene: the loop never runs it,
    /// components added to it (or to objects parented under it: parent a child first, then add its
    /// components) get no Awake, and Instantiate of it makes scene objects, which wake at once.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        internal static readonly List<Camera> cameras = new List<Camera>();
        internal static readonly List<NavMeshAgent> agents = new List<NavMeshAgent>();

        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<KeyValuePair<Object, double>> timedDestroy = new List<KeyValuePair<Object, double>>();
        static string pendingScene;
        static bool inFrame, anyDestroyed;
        internal static bool inFixedStep;

        public static string SceneName { get; private set; }
        public static bool QuitRequested { get; internal set; }
        public static List<string> OpenedUrls { get; } = new List<string>();

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        public static GameObject CreatePrefab(string name)
        {
            GameObject g = new GameObject(name);
            g.outsideScene = true;
            return g;
        }

        public static void LoadScene(string name)
        {
            if (inFrame)
            {
                pendingScene = name;
                return;
            }
            Action build;
            if (!scenes.TryGetValue(name, out build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded: no builder is registered for it.");
                return;
            }
            foreach (GameObject g in objects.ToArray())
            {
                if (g.InScene && g.transform.parent == null) DestroyNow(g);
            }
            Prune();
            Time.timeSinceLevelLoad = 0f;
            SceneName = name;
            build();
        }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }

        public static void Step()
        {
            inFrame = true;
            Input.BeginFrame();
            Time.BeginFrame();
            StartPending();
            while (Time.TakeFixedStep())
            {
                inFixedStep = true;
                Call("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                inFixedStep = false;
            }
            Call("Update");
            NavMeshAgent.MoveAll(Time.deltaTime);
            Invocation.Run();
            Coroutine.RunAll();
            CanvasRenderer.RunFades();
            Call("LateUpdate");
            GUI.BeginFrame();
            Call("OnGUI");
            for (int i = timedDestroy.Count - 1; i >= 0; i--)
            {
                if (!Time.Reached(timedDestroy[i].Value)) continue;
                toDestroy.Add(timedDestroy[i].Key);
                timedDestroy.RemoveAt(i);
            }
            while (toDestroy.Count > 0)
            {
                Object[] batch = toDestroy.ToArray();
                toDestroy.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
            Prune();
            inFrame = false;
            if (pendingScene != null)
            {
                string next = pendingScene;
                pendingScene = null;
                LoadScene(next);
            }
        }

        public static void Reset()
        {
            foreach (GameObject g in objects.ToArray())
            {
                if (g.transform.parent == null) DestroyNow(g);
            }
            objects.Clear(); components.Clear(); behaviours.Clear();
            colliders.Clear(); bodies.Clear(); cameras.Clear(); agents.Clear();
            toDestroy.Clear(); timedDestroy.Clear(); scenes.Clear();
            pendingScene = null;
            SceneName = null;
            inFrame = false;
            Coroutine.Clear();
            Invocation.Clear();
            CanvasRenderer.ClearFades();
            Physics.Clear();
            Input.Clear();
            PlayerPrefs.DeleteAll();
            Time.Reset();
            GUI.Clear();
            QuitRequested = false;
            OpenedUrls.Clear();
        }

        internal static void Register(GameObject g) => objects.Add(g);

        internal static void Attach(GameObject g, Component c)
        {
            c.go = g;
            g.components.Add(c);
            components.Add(c);
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            else if (c is Collider col) colliders.Add(col);
            else if (c is Rigidbody rb) bodies.Add(rb);
            else if (c is Camera cam) cameras.Add(cam);
            else if (c is NavMeshAgent agent) agents.Add(agent);
        }

        /// <summary>Not destroyed and in the running scene.</summary>
        internal static bool Live(Component c) => !c.destroyed && c.go.InScene;

        static MethodInfo Message(Type type, string name)
        {
            MethodInfo found;
            if (messages.TryGetValue((type, name), out found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
                }
            }
            messages[(type, name)] = found;
            return found;
        }

        /// <summary>Calls the named message if the script has it; an exception is logged as Unity does.</summary>
        internal static void Send(MonoBehaviour mb, string name, object arg = null)
        {
            MethodInfo m = Message(mb.GetType(), name);
            if (m == null) return;
            try
            {
                object result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (result is IEnumerator routine) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        static bool Runs(MonoBehaviour mb) => Live(mb) && mb.enabled && mb.gameObject.activeInHierarchy;

        static void Call(string name)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started && Runs(mb)) Send(mb, name);
            }
        }

        /// <summary>Start for every awake, enabled, active script that has not started, in creation order.</summary>
        static void StartPending()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour mb in behaviours.ToArray())
                {
                    if (mb.started || !mb.awoken || !Runs(mb)) continue;
                    mb.started = true;
                    any = true;
                    Send(mb, "Start");
                }
            }
        }

        /// <summary>Awake for the scripts of an active scene hierarchy that have not woken yet.</summary>
        internal static void Awaken(GameObject root)
        {
            if (!root.InScene || !root.activeInHierarchy) return;
            foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>())
            {
                if (mb.awoken || mb.destroyed) continue;
                mb.awoken = true;
                Send(mb, "Awake");
            }
        }

        internal static void QueueDestroy(Object o, float t)
        {
            if (o == null) return;
            if (t > 0f) timedDestroy.Add(new KeyValuePair<Object, double>(o, Time.After(t)));
            else if (inFrame) toDestroy.Add(o);
            else DestroyNow(o);
        }

        internal static void DestroyNow(Object o)
        {
            if (o == null) return;
            anyDestroyed = true;
            if (o is GameObject g)
            {
                Component[] all = g.GetComponentsInChildren<Component>(true);
                foreach (Component c in all)
                {
                    if (c is MonoBehaviour mb && mb.awoken) Send(mb, "OnDestroy");
                }
                foreach (Component c in all)
                {
                    c.destroyed = true;
                    c.go.destroyed = true;
                }
                g.transform.Attach(null);
                return;
            }
            if (o is Component comp)
            {
                // Destroying a Transform is silently ignored in this stub, unlike Unity, which
                // refuses it with an error message.
                if (comp is Transform) return;
                if (comp is MonoBehaviour mb && mb.awoken) Send(mb, "OnDestroy");
                comp.destroyed = true;
                comp.go.components.Remove(comp);
                return;
            }
            o.destroyed = true;
        }

        static void Prune()
        {
            if (!anyDestroyed) return;
            anyDestroyed = false;
            objects.RemoveAll(g => g.destroyed);
            components.RemoveAll(c => c.destroyed);
            behaviours.RemoveAll(c => c.destroyed);
            colliders.RemoveAll(c => c.destroyed);
            bodies.RemoveAll(c => c.destroyed);
            cameras.RemoveAll(c => c.destroyed);
            agents.RemoveAll(c => c.destroyed);
        }
    }

    /// <summary>Instantiate: copies a hierarchy and the serialized fields of its components, pointing
    /// references into the original hierarchy at their clones.</summary>
    static class Cloner
    {
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original is Material material) return new Material(material);
            GameObject src = original is Component c ? c.gameObject : (GameObject)original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root = Tree(src, null, map);
            root.name = src.name + "(Clone)";
            root.transform.position = position ?? src.transform.position;
            root.transform.rotation = rotation ?? src.transform.rotation;
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component from) CopyFields(from, pair.Value, map);
            }
            Engine.Awaken(root);
            return map[original];
        }

        static GameObject Tree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(src.name) { layer = src.layer, tag = src.tag };
            g.SetActiveSilently(src.activeSelf);
            Transform st = src.transform;
            if (st.GetType() != typeof(Transform)) g.ReplaceTransform((Transform)Activator.CreateInstance(st.GetType(), true));
            Transform t = g.transform;
            t.lp = st.lp; t.lr = st.lr; t.ls = st.ls;
            t.Attach(parent);
            map[src] = g;
            foreach (Component sc in src.components)
            {
                if (sc is Transform) { map[sc] = t; continue; }
                Component nc = (Component)Activator.CreateInstance(sc.GetType(), true);
                Engine.Attach(g, nc);
                map[sc] = nc;
            }
            foreach (Transform child in st.children) Tree(child.gameObject, t, map);
            return g;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (Serialized(f)) f.SetValue(to, Copy(f.GetValue(from), map));
                }
            }
        }

        /// <summary>What Unity saves: public or [SerializeField] fields of types it can save.</summary>
        static bool Serialized(FieldInfo f) =>
            !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType);

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if ((t.Namespace ?? "").StartsWith("System")) return false;
            // Any non-generic struct outside System counts as saved in this stub, while Unity
            // saves custom structs only when they are marked [Serializable].
            return t.IsValueType ? !t.IsGenericType : !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object Copy(object v, Dictionary<Object, Object> map)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o)
            {
                Object clone;
                return map.TryGetValue(o, out clone) ? clone : o;
            }
            Type t = v.GetType();
            if (v is Array a)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), map), i);
                return n;
            }
            if (v is IList list)
            {
                IList n = (IList)Activator.CreateInstance(t);
                foreach (object e in list) n.Add(Copy(e, map));
                return n;
            }
            bool plainCtor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
            object copy = plainCtor ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, copy, map);
            return copy;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>A running coroutine: resumed once a frame after Update (null), after game time passes
    /// (WaitForSeconds), when another finishes (Coroutine) or at once into a nested IEnumerator.</summary>
    public sealed class Coroutine
    {
        static readonly List<Coroutine> running = new List<Coroutine>();
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        object waitFor;
        double resumeAt;
        int lastFrame;

        Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine(owner, routine);
            running.Add(co);
            co.Advance();
            return co;
        }

        void Advance()
        {
            lastFrame = Time.frameCount;
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    done = true;
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                waitFor = top.Current;
                if (waitFor is WaitForSeconds w) resumeAt = Time.After(w.seconds);
                return;
            }
            done = true;
        }

        bool Ready()
        {
            if (waitFor is WaitForSeconds) return Time.Reached(resumeAt);
            if (waitFor is Coroutine other) return other.done;
            // Any other yielded value resumes on the next frame's coroutine pass in this stub,
            // whereas Unity waits for the point that yield instructions such as WaitForEndOfFrame
            // or WaitForFixedUpdate name.
            return true;
        }

        internal static void RunAll()
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (co.owner == null || !co.owner.gameObject.activeInHierarchy) co.done = true;
                if (co.done || co.lastFrame == Time.frameCount || !co.Ready()) continue;
                co.Advance();
            }
            running.RemoveAll(c => c.done);
        }

        internal static void Stop(MonoBehaviour owner)
        {
            foreach (Coroutine co in running)
            {
                if (ReferenceEquals(co.owner, owner)) co.done = true;
            }
        }

        internal static void Clear() => running.Clear();
    }

    /// <summary>MonoBehaviour.Invoke: calls a method by name after some game time.</summary>
    sealed class Invocation
    {
        static readonly List<Invocation> pending = new List<Invocation>();
        MonoBehaviour owner;
        string method;
        double due;

        internal static void Add(MonoBehaviour owner, string method, float delay) =>
            pending.Add(new Invocation { owner = owner, method = method, due = Time.After(delay) });

        internal static void Run()
        {
            foreach (Invocation i in pending.ToArray())
            {
                if (i.owner != null && !Time.Reached(i.due)) continue;
                pending.Remove(i);
                if (i.owner != null) Engine.Send(i.owner, i.method);
            }
        }

        internal static void Clear() => pending.Clear();
    }

    /// <summary>Frames are 0.02 s apart; FixedUpdate runs once per 0.02 s of scaled time.</summary>
    public static class Time
    {
        const float frameStep = 0.02f;
        static double fixedTime, now;

        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float unscaledDeltaTime { get; private set; }
        public static float deltaTime => Engine.inFixedStep ? fixedDeltaTime : unscaledDeltaTime * timeScale;
        public static float time => (float)now;
        public static float timeSinceLevelLoad { get; internal set; }
        public static int frameCount { get; private set; }

        internal static void BeginFrame()
        {
            frameCount++;
            // Every frame is exactly 0.02 s of unscaled time in this stub, unlike Unity, where it
            // follows how long the real frame took.
            unscaledDeltaTime = frameStep;
            now += deltaTime;
            timeSinceLevelLoad += deltaTime;
            fixedTime += deltaTime;
        }

        internal static bool TakeFixedStep()
        {
            if (fixedTime + 1e-6 < fixedDeltaTime) return false;
            fixedTime -= fixedDeltaTime;
            return true;
        }

        /// <summary>Game time from now, for waits and delays.</summary>
        internal static double After(float seconds) => now + seconds;

        /// <summary>Whether game time has come to t (a tenth of a millisecond early counts).</summary>
        internal static bool Reached(double t) => now + 1e-4 >= t;

        internal static void Reset()
        {
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            fixedTime = 0;
            unscaledDeltaTime = 0f;
            now = 0;
            timeSinceLevelLoad = 0f;
            frameCount = 0;
        }
    }

    public static class Application
    {
        /// <summary>
        /// Quit only sets a flag that stops Engine.Run before the next frame, whereas Unity's Quit
        /// closes the running player.
        /// </summary>
        public static void Quit() { Engine.QuitRequested = true; }

        public static void OpenURL(string url)
        {
            Engine.OpenedUrls.Add(url);
            // The URL is only recorded and printed in this stub; Unity hands it to the system,
            // which usually opens it in a browser.
            Console.WriteLine("Open URL: " + url);
        }

        public static void LoadLevel(string name) => Engine.LoadScene(name);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
    }
}
