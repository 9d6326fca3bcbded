// Stand-in for the engine's Instantiate: clones a whole hierarchy. Components of the same types
// are made, their public and [SerializeField] fields copied; references to objects inside the
// clone point at the clone's counterparts (arrays, lists and [Serializable] classes are copied
// deeply), `enabled` is copied, and event listeners whose target lies inside the clone are bound
// to the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

        internal static T Clone<T>(T original, Transform parent, bool world, Vector3 position, Quaternion rotation) where T : Object
        {
            if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is Material m) return (T)(Object)new Material(m);
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // In this stub, an Object that is not a GameObject, a Component or a Material comes
            // back as itself, uncopied; Unity's Instantiate returns a copy, a ScriptableObject for
            // one.
            if (source == null) return original;

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
            {
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, c.GetType(), map);
            }

            if (parent != null)
            {
                copy.transform.Detach();
                copy.transform.parentValue = parent;
                parent.children.Add(copy.transform);
            }
            if (world)
            {
                copy.transform.position = position;
                copy.transform.rotation = rotation;
            }
            if (copy.activeInHierarchy)
            {
                List<Behaviour> behaviours = new List<Behaviour>();
                copy.CollectBehaviours(behaviours);
                foreach (Behaviour b in behaviours)
                    if (b.gameObject.activeInHierarchy) Runtime.Activated(b);
            }
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.name, source.transform is RectTransform);
            copy.activeSelfValue = source.activeSelfValue;
            copy.tag = source.tag;
            copy.layer = source.layer;
            map[source] = copy;
            Transform st = source.transform, ct = copy.transform;
            map[st] = ct;
            ct.localPosition = st.localPosition;
            ct.localRotation = st.localRotation;
            ct.localScale = st.localScale;
            if (st is RectTransform sr)
            {
                RectTransform cr = (RectTransform)ct;
                cr.anchoredPosition = sr.anchoredPosition;
                cr.sizeDelta = sr.sizeDelta;
            }
            if (parent != null)
            {
                ct.Detach();
                ct.parentValue = parent;
                parent.children.Add(ct);
            }
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType());
                if (c is Behaviour b) ((Behaviour)n).enabledValue = b.enabledValue;
                if (c is Renderer r) ((Renderer)n).enabledValue = r.enabledValue;
                copy.AttachClone(n);
                map[c] = n;
            }
            foreach (Transform child in st.children.ToArray())
                CopyTree(child.gameObject, ct, map);
            return copy;
        }

        static List<FieldInfo> Fields(Type type)
        {
            List<FieldInfo> list;
            if (fieldCache.TryGetValue(type, out list)) return list;
            list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (f.FieldType.IsArray && f.FieldType.GetArrayRank() > 1) continue;
                    list.Add(f);
                }
            }
            fieldCache[type] = list;
            return list;
        }

        static void CopyFields(object source, object target, Type type, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(type))
                f.SetValue(target, CopyValue(f.GetValue(source), map));
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            object mapped;
            if (value is Object o) return map.TryGetValue(o, out mapped) ? mapped : o;
            Type type = value.GetType();
            // In this stub, a delegate is copied as the same reference. Unity does not serialize
            // delegates, so it does not copy them into the clone.
            if (type.IsValueType || value is string || value is Delegate) return value;
            if (map.TryGetValue(value, out mapped)) return mapped;
            if (value is Array array)
            {
                if (array.Rank > 1) return value;
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                map[value] = copy;
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            // In this stub, every listener is carried into the clone, including those added at run
            // time with AddListener. Unity copies only the persistent listeners.
            if (value is UnityEventBase ev)
            {
                UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(type);
                map[value] = copy;
                foreach (Delegate d in ev.listeners) copy.listeners.Add(Rebind(d, map));
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(type);
                map[value] = copy;
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            string ns = type.Namespace ?? "";
            if (type.IsSerializable && !ns.StartsWith("System") && !ns.StartsWith("UnityEngine"))
            {
                object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true) : memberwiseClone.Invoke(value, null);
                map[value] = copy;
                CopyFields(value, copy, type, map);
                return copy;
            }
            // In this stub, any other reference, such as a Dictionary, is shared between the
            // original and the clone. Unity does not serialize such fields, so the clone does not
            // share them.
            return value;
        }

        // A listener on an object inside the clone is bound to its counterpart.
        static Delegate Rebind(Delegate d, Dictionary<object, object> map)
        {
            object mapped;
            if (d.Target is Object o && map.TryGetValue(o, out mapped))
                return Delegate.CreateDelegate(d.GetType(), mapped, d.Method);
            return d;
        }
    }
}
