// Stand-in for the Unity engine: Instantiate's deep clone (the GameObject, its children and its components'
// serialized fields, with references into the cloned hierarchy pointed at the clones) and the serialized-field rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        /// <summary>
        /// Every call made here builds a new copy; nothing is pooled or reused.
        /// </summary>
        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (!Object.IsAlive(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            var go = original as GameObject ?? (original as Component)?.gameObject;
            if (go == null)
            {
                // A plain object that is neither a GameObject nor a Component gets a memberwise
                // copy. Its fields still point at the same lists, arrays and objects as the
                // original's. Unity instead writes a fresh copy of its serialized data.
                var copy = (Object)CloneShallow(original);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var clone = CloneTree(go, map);
            clone.name = go.name + "(Clone)";
            var t = clone.transform;
            if (parent != null)
            {
                t._parent = parent;
                parent._children.Add(t);
                if (worldSpace && !position.HasValue)
                {
                    t.position = go.transform.position;
                    t.rotation = go.transform.rotation;
                }
            }
            if (position.HasValue) t.position = position.Value;
            if (rotation.HasValue) t.rotation = rotation.Value;
            foreach (var pair in map)
            {
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            }
            if (clone.IsRunning)
            {
                foreach (var g in Scene.Subtree(clone).ToList())
                {
                    if (!g.activeInHierarchy) continue;
                    foreach (var c in g._components.ToArray())
                    {
                        if (Object.IsAlive(c)) Scene.Activate(c);
                    }
                }
            }
            return original is Component ? map[original] : clone;
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name, false, source.transform is RectTransform);
            clone._activeSelf = source._activeSelf;
            clone._isPlaceholder = source._isPlaceholder;
            clone._placeholderDepth = source._placeholderDepth;
            clone.layer = source.layer;
            clone.tag = source.tag;
            clone.hideFlags = source.hideFlags;
            map[source] = clone;
            var st = source.transform;
            var ct = clone.transform;
            map[st] = ct;
            ct._localPosition = st._localPosition;
            ct._localRotation = st._localRotation;
            ct._localScale = st._localScale;
            if (st is RectTransform srt && ct is RectTransform crt)
            {
                crt._anchorMin = srt._anchorMin;
                crt._anchorMax = srt._anchorMax;
                crt._sizeDelta = srt._sizeDelta;
                crt._pivot = srt._pivot;
            }
            foreach (var c in source._components)
            {
                if (c is Transform || !Object.IsAlive(c)) continue;
                var cc = Scene.Construct(c.GetType(), clone);
                if (c is Behaviour b) ((Behaviour)cc).SetEnabledSilently(b.enabled);
                clone._components.Add(cc);
                map[c] = cc;
            }
            foreach (var child in st._children)
            {
                if (!Object.IsAlive(child.gameObject)) continue;
                var cchild = CloneTree(child.gameObject, map);
                cchild.transform._parent = ct;
                ct._children.Add(cchild.transform);
            }
            return clone;
        }

        private static object CloneShallow(object o)
        {
            var m = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
            var copy = (Object)m.Invoke(o, null);
            typeof(Object).GetField("_instanceId", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(copy, Interlocked());
            return copy;
        }

        private static int _cloneIds = int.MaxValue / 2;
        private static int Interlocked() { return System.Threading.Interlocked.Increment(ref _cloneIds); }

        // The fields the engine serializes: public or [SerializeField], not static, const, readonly or [NonSerialized].
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Skipping compiler-generated fields also drops auto-property backing fields
                    // marked [field: SerializeField]. Unity serializes those, so their values are
                    // not carried over to the clone here.
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute), false)) continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) yield return f;
                }
            }
        }

        private static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(source.GetType()))
            {
                if (typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType))
                {
                    // Runtime listeners stay behind; the editor-wired calls come along, aimed at the clone's objects.
                    var events = (Events.UnityEventBase)f.GetValue(source);
                    var copy = (Events.UnityEventBase)f.GetValue(target);
                    if (events != null && copy != null) copy.m_PersistentCalls = (List<Events.PersistentCall>)CloneValue(events.m_PersistentCalls, map, 0);
                    continue;
                }
                f.SetValue(target, CloneValue(f.GetValue(source), map, 0));
            }
        }

        private static object CloneValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
            if (value is Object o)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            if (depth > 8 || value is Delegate) return value;
            var type = value.GetType();
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (var i = 0; i < array.Length; i++) copy.SetValue(CloneValue(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value) list.Add(CloneValue(item, map, depth + 1));
                return list;
            }
            if (type.IsValueType && type.Namespace == "UnityEngine") return value;
            if (type.IsDefined(typeof(SerializableAttribute), false) && !(value is Events.UnityEventBase))
            {
                object copy;
                try
                {
                    copy = type.IsValueType ? value : Activator.CreateInstance(type, true);
                }
                catch (MissingMethodException)
                {
                    return value;
                }
                foreach (var f in SerializedFields(type))
                {
                    f.SetValue(copy, CloneValue(f.GetValue(value), map, depth + 1));
                }
                return copy;
            }
            // Values of types Unity cannot serialize, such as dictionaries, are handed back
            // unchanged. The clone's field therefore shares the source's instance. Unity would
            // leave that field at the clone's own initial value.
            return value;
        }
    }
}
