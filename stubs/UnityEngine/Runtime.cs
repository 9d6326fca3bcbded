// Stand-in for the engine's player loop: Awake, Start, Update, OnDisable and OnDestroy in
// creation order, coroutines, InvokeRepeating, Destroy at the end of the frame and scene loads.
// `Player` is the one addition beyond the engine's own surface: what the console host needs to
// drive it (register scene builders, set the data folder, set input and run one frame).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Runs one frame per call in this order: advance time, take in input, call Start on active
    /// behaviours not yet started, call Update, fire due invokes, step coroutines, then call
    /// LateUpdate. At the end of the frame, queued destroys run, and the queue is drained again
    /// until it is empty. After that, a pending scene replaces every root object not kept on load
    /// and is built by the registered builder. Each coroutine keeps a stack of enumerators, so a
    /// yielded enumerator runs nested until it finishes and then the outer one resumes. A coroutine
    /// waits on a frame number, a time, another coroutine or an operation. Messages are found by
    /// name among parameterless methods below MonoBehaviour, and the result of each lookup,
    /// including a miss, is cached per type. Exceptions thrown by messages and coroutines are
    /// logged, and the frame goes on.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal bool stopped, done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; } = true;
    }

    public static class Player
    {
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();

        // The folder that Application.persistentDataPath names.
        public static void SetDataPath(string path)
        {
            System.IO.Directory.CreateDirectory(path);
            Application.dataFolder = System.IO.Path.GetFullPath(path).Replace('\\', '/').TrimEnd('/');
            PlayerPrefs.Load();
        }

        public static void RegisterScene(int buildIndex, Action build) { scenes[buildIndex] = build; }

        internal static void Build(int buildIndex)
        {
            Action build;
            if (scenes.TryGetValue(buildIndex, out build)) build();
            else Debug.LogError("Scene " + buildIndex + " couldn't be loaded because it has not been added to the build settings");
        }

        // Loads a scene at once, as the player does at start-up.
        public static void Load(int buildIndex)
        {
            SceneManager.LoadScene(buildIndex);
            Runtime.EndOfFrame();
        }

        public static void RunFrame() { Runtime.Frame(); }

        // Input for the coming frame.
        public static void SetMouse(bool held, Vector3 position)
        {
            Input.mouseHeld = held;
            Input.mousePosition = position;
        }

        public static void SetMouse(bool held) { Input.mouseHeld = held; }

        public static void SetAxis(string axis, float value) { Input.axes[axis] = value; }

        public static void PressKey(KeyCode key) { Input.pressed.Add(key); }

        public static int SceneIndex { get { return SceneManager.activeIndex; } }

        // Destroys every object, kept ones too, and sets time and input back, for a fresh start.
        public static void Reset()
        {
            Runtime.Reset();
            Time.Reset();
            Input.Reset();
            SceneManager.activeIndex = -1;
            Application.ClearHandlers();
        }
    }

    internal static class Runtime
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<Component> components = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static int pendingScene = -1;

        class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float next, rate;
        }

        internal static void Created(Component c) { components.Add(c); }

        internal static void Reset()
        {
            foreach (GameObject go in roots.ToArray()) DestroyNow(go);
            roots.Clear();
            components.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            pendingScene = -1;
        }

        internal static IEnumerable<Object> AllObjectsOfType(Type type)
        {
            foreach (Component c in components.ToArray())
                if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
        }

        static MethodInfo Find(Type type, string name)
        {
            string key = type.FullName + "." + name;
            MethodInfo m;
            if (methods.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null) break;
            }
            methods[key] = m;
            return m;
        }

        internal static void CallMessage(Component c, string name)
        {
            MethodInfo m = Find(c.GetType(), name);
            if (m == null) return;
            try
            {
                object result = m.Invoke(c, null);
                if (result is IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        internal static void Activated(Behaviour b)
        {
            if (b.destroyed) return;
            if (!b.awoken)
            {
                b.awoken = true;
                CallMessage(b, "Awake");
            }
            if (b.enabledValue) CallMessage(b, "OnEnable");
        }

        internal static void Deactivated(Behaviour b)
        {
            if (b.awoken && b.enabledValue) CallMessage(b, "OnDisable");
            StopCoroutines(b);
        }

        internal static void StopCoroutines(Behaviour b)
        {
            foreach (Coroutine c in coroutines)
                if (c.owner == (object)b) c.stopped = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine(owner, routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                c.done = true;
                return c;
            }
            coroutines.Add(c);
            Step(c);
            return c;
        }

        // Runs the coroutine until it waits; nested routines run at once, as the engine does.
        static void Step(Coroutine c)
        {
            while (!c.stopped && !c.done)
            {
                if (c.waitingFor != null && !Finished(c)) return;
                c.waitingFor = null;
                IEnumerator top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.done = true;
                    return;
                }
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                if (y is WaitForSeconds w) c.waitingFor = new float[] { Time.time + w.seconds };
                else if (y == null) c.waitingFor = Time.frameCount;
                else c.waitingFor = y;
                return;
            }
        }

        static bool Finished(Coroutine c)
        {
            object w = c.waitingFor;
            if (w is int frame) return Time.frameCount > frame;
            if (w is float[] until) return Time.time >= until[0] - 1e-5f;
            if (w is Coroutine other) return other.done || other.stopped;
            if (w is AsyncOperation op) return op.isDone;
            return Time.frameCount > 0;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            invokes.Add(new Invocation { owner = owner, method = method, next = Time.time + time, rate = rate });
        }

        internal static void Frame()
        {
            Time.Advance();
            Input.BeginFrame();
            Component[] snapshot = components.ToArray();

            foreach (Component c in snapshot)
            {
                if (c is MonoBehaviour b && !b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    CallMessage(b, "Start");
                }
            }
            foreach (Component c in snapshot)
            {
                if (c is MonoBehaviour b && b.started && b.isActiveAndEnabled) CallMessage(b, "Update");
            }
            foreach (Invocation inv in invokes.ToArray())
            {
                if (inv.owner.destroyed) { invokes.Remove(inv); continue; }
                if (Time.time + 1e-5f < inv.next || !inv.owner.isActiveAndEnabled) continue;
                CallMessage(inv.owner, inv.method);
                if (inv.rate < 0) invokes.Remove(inv);
                else inv.next += inv.rate;
            }
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) co.stopped = true;
                if (!co.stopped && !co.done) Step(co);
            }
            coroutines.RemoveAll(co => co.stopped || co.done);
            foreach (Component c in snapshot)
            {
                if (c is MonoBehaviour b && b.started && b.isActiveAndEnabled) CallMessage(b, "LateUpdate");
            }
            EndOfFrame();
            Input.EndFrame();
        }

        internal static void EndOfFrame()
        {
            while (destroyQueue.Count > 0)
            {
                Object[] queue = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in queue) DestroyNow(o);
            }
            if (pendingScene >= 0)
            {
                int scene = pendingScene;
                pendingScene = -1;
                foreach (GameObject go in roots.ToArray())
                    if (!go.keptOnLoad) DestroyNow(go);
                SceneManager.activeIndex = scene;
                Player.Build(scene);
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            if ((object)obj != null && !obj.destroyed && !destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                bool active = go.activeInHierarchy;
                foreach (Component c in go.components.ToArray())
                {
                    if (c is Behaviour b && active) Deactivated(b);
                }
                foreach (Component c in go.components.ToArray()) Remove(c);
                go.transform.Detach();
                go.destroyed = true;
            }
            else if (obj is Transform t)
            {
                DestroyNow(t.gameObject);
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b && b.gameObject.activeInHierarchy) Deactivated(b);
                Remove(c);
                c.gameObject.RemoveComponent(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void Remove(Component c)
        {
            if (c is Behaviour b)
            {
                if (b.awoken) CallMessage(b, "OnDestroy");
                StopCoroutines(b);
            }
            c.destroyed = true;
            components.Remove(c);
        }
    }
}
