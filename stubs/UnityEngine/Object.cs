// Stand-in for the game engine's object model (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour): a plain replacement that lets the project's scripts run in a console
// host. Destroyed objects compare equal to null, Destroy takes effect at the end of the frame and
// Instantiate clones a whole hierarchy (see Cloner.cs).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum HideFlags { DontSave = 52 }

    public class Object
    {
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }
        public HideFlags hideFlags;

        static bool Alive(Object o) { return (object)o != null && !o.destroyed; }

        public static bool operator ==(Object x, Object y)
        {
            bool xa = Alive(x), ya = Alive(y);
            if (!xa || !ya) return xa == ya;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static implicit operator bool(Object o) { return Alive(o); }

        public override bool Equals(object other)
        {
            if (other == null) return !Alive(this);
            return other is Object o && this == o;
        }

        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        /// <summary>
        /// Gives the bare name. Unity's Object.ToString appends the type in brackets, as "Name
        /// (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name; }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Cloner.Clone(original, null, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Cloner.Clone(original, parent, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Cloner.Clone(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return Cloner.Clone(original, parent, true, position, rotation);
        }

        public static void Destroy(Object obj)
        {
            Runtime.QueueDestroy(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            Runtime.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // A child object marks its root as kept. Unity's DontDestroyOnLoad works only on root
            // objects and warns for any other.
            if (go != null) go.transform.root.gameObject.keptOnLoad = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (Object o in Runtime.AllObjectsOfType(typeof(T)))
                if (((Component)o).gameObject.activeInHierarchy) found.Add((T)o);
            return found.ToArray();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            // No activity check is made here, unlike FindObjectsOfType above. Unity's
            // FindObjectOfType returns only an object on an active GameObject.
            foreach (Object o in Runtime.AllObjectsOfType(typeof(T)))
                return (T)o;
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool keptOnLoad;
        Transform transformValue;

        /// <summary>
        /// Any string can be set. Unity throws when the tag is not defined in the project.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            transformValue = rect ? new RectTransform() : new Transform();
            Attach(transformValue);
            Runtime.roots.Add(this);
            foreach (Type t in components)
            {
                if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
            }
        }

        // Used by Instantiate: a bare object whose transform type matches the original's.
        internal GameObject(string name, bool rect)
        {
            this.name = name;
            transformValue = rect ? new RectTransform() : new Transform();
            Attach(transformValue);
            Runtime.roots.Add(this);
        }

        void Attach(Component c)
        {
            c.gameObjectValue = this;
            components.Add(c);
        }

        public Transform transform { get { return transformValue; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfValue; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeSelfValue) return false;
                Transform p = transformValue.parentValue;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        // The old property, kept by the engine for compatibility: reads as activeInHierarchy.
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            ChangeActivity(() => activeSelfValue = value);
        }

        // Makes a change to the hierarchy, then wakes or puts to sleep each behaviour below this
        // object whose activeInHierarchy it changed.
        internal void ChangeActivity(Action change)
        {
            List<Behaviour> behaviours = new List<Behaviour>();
            CollectBehaviours(behaviours);
            bool[] wasActive = new bool[behaviours.Count];
            for (int i = 0; i < behaviours.Count; i++) wasActive[i] = behaviours[i].gameObject.activeInHierarchy;
            change();
            for (int i = 0; i < behaviours.Count; i++)
            {
                bool now = behaviours[i].gameObject.activeInHierarchy;
                if (now == wasActive[i]) continue;
                if (now) Runtime.Activated(behaviours[i]);
                else Runtime.Deactivated(behaviours[i]);
            }
        }

        internal void CollectBehaviours(List<Behaviour> list)
        {
            foreach (Component c in components)
                if (c is Behaviour b) list.Add(b);
            foreach (Transform child in transformValue.children)
                child.gameObject.CollectBehaviours(list);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            Attach(c);
            Runtime.Created(c);
            if (c is Behaviour b && activeInHierarchy) Runtime.Activated(b);
            return c;
        }

        // Adds a component made by Instantiate; its Awake runs once the whole clone is built.
        internal void AttachClone(Component c)
        {
            Attach(c);
            Runtime.Created(c);
        }

        internal void RemoveComponent(Component c)
        {
            components.Remove(c);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (!c.destroyed && c is T t) return t;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
                if (!c.destroyed && c is T t) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            // Climbs through inactive parents as well. Unity's GetComponentInParent without
            // includeInactive looks only at active objects.
            for (Transform t = transformValue; t != null; t = t.parentValue)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null && !(found is Object o && o.destroyed)) return found;
            }
            return default(T);
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            CollectChildren(list, includeInactive);
            return list.ToArray();
        }

        void CollectChildren<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in components)
                if (!c.destroyed && c is T t) list.Add(t);
            foreach (Transform child in transformValue.children)
                child.gameObject.CollectChildren(list, includeInactive);
        }

        // The first active object of that name, in hierarchy order.
        public static GameObject Find(string name)
        {
            // Matches only a bare name. Unity reads a name containing '/' as a path through the
            // hierarchy, which never matches here unless an object's name holds the slash itself.
            foreach (GameObject root in Runtime.roots.ToArray())
                foreach (Transform t in root.GetComponentsInChildren<Transform>())
                    if (t.name == name) return t.gameObject;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject gameObjectValue;

        public GameObject gameObject { get { return gameObjectValue; } }
        public Transform transform { get { return gameObjectValue.transform; } }
        public override string name { get { return gameObjectValue.name; } set { gameObjectValue.name = value; } }
        public string tag { get { return gameObjectValue.tag; } set { gameObjectValue.tag = value; } }

        public T GetComponent<T>() { return gameObjectValue.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObjectValue.GetComponent(type); }
        public T[] GetComponents<T>() { return gameObjectValue.GetComponents<T>(); }
        public T GetComponentInParent<T>() { return gameObjectValue.GetComponentInParent<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObjectValue.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObjectValue.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;
        internal bool awoken, started;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (!awoken || !gameObject.activeInHierarchy || destroyed) return;
                Runtime.CallMessage(this, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled { get { return enabledValue && !destroyed && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Runtime.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.stopped = true;
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Runtime.AddInvoke(this, methodName, time, repeatRate);
        }

    }

    public class StateMachineBehaviour
    {
    }
}
