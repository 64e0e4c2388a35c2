// Stand-in for the Unity engine: the live scene (every GameObject), component creation, the MonoBehaviour
// life cycle (Awake/OnEnable/Start/OnDisable/OnDestroy) and the deferred destroy queue.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Scene
    {
        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<Object> _destroyQueue = new List<Object>();
        private static readonly List<KeyValuePair<float, Object>> _delayedDestroys = new List<KeyValuePair<float, Object>>();
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> _messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        internal static void Register(GameObject go) { _objects.Add(go); }

        // Every live GameObject of the scene (prefab templates left out), in creation order.
        internal static IEnumerable<GameObject> LiveObjects()
        {
            return _objects.Where(go => !go._destroyed && !go.transform.root.gameObject._isAsset).ToList();
        }

        internal static IEnumerable<GameObject> Roots() { return LiveObjects().Where(go => go.transform.parent == null); }

        internal static int RootIndex(GameObject go) { return Roots().ToList().IndexOf(go); }

        internal static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (var child in go.transform._children.ToArray())
            {
                foreach (var g in Subtree(child.gameObject)) yield return g;
            }
        }

        internal static bool MatchesPath(GameObject go, string path)
        {
            var parts = path.Trim('/').Split('/');
            var t = go.transform;
            for (var i = parts.Length - 1; i >= 0; i--)
            {
                if (t == null || t.gameObject.name != parts[i]) return false;
                t = t.parent;
            }
            return !path.StartsWith("/") || t == null;
        }

        internal static T Construct<T>(GameObject go) where T : Component { return (T)Construct(typeof(T), go); }

        internal static Component Construct(Type type, GameObject go)
        {
            var previous = Component._constructingFor;
            Component._constructingFor = go;
            try
            {
                var c = (Component)Activator.CreateInstance(type, true);
                c._gameObject = go;
                return c;
            }
            finally
            {
                Component._constructingFor = previous;
            }
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == typeof(Transform)) return go.transform;
            if (type == typeof(RectTransform))
            {
                return go.transform as RectTransform ?? ReplaceTransform(go);
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (t != null && !t.IsAbstract && go.GetComponents(t).Length == 0) AddComponent(go, t);
                }
            }
            if (typeof(EventSystems.UIBehaviour).IsAssignableFrom(type) || type == typeof(Canvas))
            {
                if (!(go.transform is RectTransform)) ReplaceTransform(go);
            }
            var c = Construct(type, go);
            go._components.Add(c);
            if (go._isPlaceholder) Placeholders.Fill(c, go._placeholderDepth);
            if (go.IsRunning) Activate(c);
            return c;
        }

        private static RectTransform ReplaceTransform(GameObject go)
        {
            var old = go.transform;
            var rt = Construct<RectTransform>(go);
            rt._parent = old._parent;
            if (old._parent != null) old._parent._children[old._parent._children.IndexOf(old)] = rt;
            rt._children.AddRange(old._children);
            foreach (var c in old._children) c._parent = rt;
            rt._localPosition = old._localPosition;
            rt._localRotation = old._localRotation;
            rt._localScale = old._localScale;
            go._components[go._components.IndexOf(old)] = rt;
            go._transform = rt;
            old._destroyed = true;
            return rt;
        }

        // ---- messages ----

        // The engine's messages and the parameters they take; any other name (Invoke, SendMessage, StartCoroutine by
        // name) may take none or one.
        private static readonly Dictionary<string, Type> _messageSignatures = new Dictionary<string, Type>
        {
            { "Awake", null }, { "Start", null }, { "Update", null }, { "LateUpdate", null }, { "FixedUpdate", null },
            { "OnEnable", null }, { "OnDisable", null }, { "OnDestroy", null }, { "OnApplicationQuit", null },
            { "OnApplicationPause", typeof(bool) }, { "OnApplicationFocus", typeof(bool) }
        };

        private static bool Fits(MethodInfo m, string name)
        {
            var ps = m.GetParameters();
            Type only;
            if (!_messageSignatures.TryGetValue(name, out only)) return ps.Length <= 1;
            return only == null ? ps.Length == 0 : ps.Length == 0 || (ps.Length == 1 && ps[0].ParameterType == only);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            Dictionary<string, MethodInfo> byName;
            lock (_messages)
            {
                if (!_messages.TryGetValue(type, out byName))
                {
                    _messages[type] = byName = new Dictionary<string, MethodInfo>();
                }
            }
            lock (byName)
            {
                MethodInfo found;
                if (byName.TryGetValue(name, out found)) return found;
                for (var t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && Fits(m, name) && !m.IsGenericMethodDefinition)
                        .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
                }
                byName[name] = found;
                return found;
            }
        }

        internal static bool HasMessage(Object c, string name) { return FindMethod(c.GetType(), name) != null; }

        // Calls a message method as the engine does: an exception is logged, not thrown on.
        internal static object CallMessage(Object c, string name, object arg)
        {
            var m = FindMethod(c.GetType(), name);
            if (m == null) return null;
            try
            {
                var ps = m.GetParameters();
                var result = m.Invoke(c, ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) });
                if (result is System.Collections.IEnumerator routine && c is MonoBehaviour mb && Object.IsAlive(mb))
                {
                    mb.StartCoroutine(routine);
                }
                return result;
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            return null;
        }

        // ---- life cycle ----

        // Awake (once) and OnEnable for a component on an object active in the scene.
        internal static void Activate(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb == null)
            {
                return;
            }
            if (!mb._awoken)
            {
                mb._awoken = true;
                CallMessage(mb, "Awake", null);
            }
            if (mb.enabled && !mb._enableCalled && Object.IsAlive(mb) && mb.gameObject.IsRunning)
            {
                mb._enableCalled = true;
                CallMessage(mb, "OnEnable", null);
            }
        }

        internal static void Deactivate(Component c, bool stopCoroutines)
        {
            var mb = c as MonoBehaviour;
            if (mb == null) return;
            if (stopCoroutines) Coroutines.StopOwner(mb);
            if (mb._enableCalled)
            {
                mb._enableCalled = false;
                CallMessage(mb, "OnDisable", null);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.gameObject == null || !b.gameObject.IsRunning) return;
            if (b.enabled) Activate(b);
            else Deactivate(b, false);
        }

        // Runs the activation messages of the part of the tree whose activeInHierarchy changed.
        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            var nowActive = go.IsRunning;
            if (wasActive == nowActive) return;
            foreach (var g in Subtree(go))
            {
                if (g != go && !g._activeSelf) continue;
                if (g != go && !IsUnderActiveSelfChain(g, go)) continue;
                foreach (var c in g._components.ToArray())
                {
                    if (!Object.IsAlive(c)) continue;
                    if (nowActive)
                    {
                        if (g.IsRunning) Activate(c);
                    }
                    else
                    {
                        Deactivate(c, true);
                    }
                }
            }
        }

        private static bool IsUnderActiveSelfChain(GameObject g, GameObject top)
        {
            for (var t = g.transform; t != null && t.gameObject != top; t = t.parent)
            {
                if (!t.gameObject._activeSelf) return false;
            }
            return true;
        }

        internal static List<MonoBehaviour> RunningBehaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go._components)
                {
                    if (c is MonoBehaviour mb && !mb._destroyed && mb.enabled && mb._enableCalled) list.Add(mb);
                }
            }
            return list;
        }

        internal static void RunStarts()
        {
            foreach (var mb in RunningBehaviours())
            {
                if (mb._started || !mb._enableCalled || mb._destroyed) continue;
                mb._started = true;
                CallMessage(mb, "Start", null);
            }
        }

        internal static void Broadcast(string message, object arg, bool onlyStarted)
        {
            foreach (var mb in RunningBehaviours())
            {
                if (mb._destroyed || !mb._enableCalled || (onlyStarted && !mb._started)) continue;
                if (HasMessage(mb, message)) CallMessage(mb, message, arg);
            }
        }

        // ---- destroy ----

        internal static void Destroy(Object obj, float delay)
        {
            if (!Object.IsAlive(obj)) return;
            if (delay > 0f)
            {
                _delayedDestroys.Add(new KeyValuePair<float, Object>(Time.time + delay, obj));
                return;
            }
            if (!_destroyQueue.Contains(obj)) _destroyQueue.Add(obj);
        }

        internal static void RunDestroyQueue()
        {
            foreach (var pair in _delayedDestroys.Where(p => p.Key <= Time.time).ToList())
            {
                _delayedDestroys.Remove(pair);
                Destroy(pair.Value, 0f);
            }
            while (_destroyQueue.Count > 0)
            {
                var obj = _destroyQueue[0];
                _destroyQueue.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.IsAlive(obj)) return;
            if (obj is Transform t)
            {
                obj = t.gameObject;
            }
            if (obj is GameObject go)
            {
                foreach (var g in Subtree(go).Reverse().ToList())
                {
                    foreach (var c in g._components.ToArray()) DestroyComponent(c);
                }
                foreach (var g in Subtree(go).Reverse().ToList())
                {
                    g._destroyed = true;
                    _objects.Remove(g);
                }
                if (go.transform._parent != null) go.transform._parent._children.Remove(go.transform);
                return;
            }
            if (obj is Component comp)
            {
                DestroyComponent(comp);
                comp._gameObject._components.Remove(comp);
                return;
            }
            // Any other kind of object, such as an asset, is only flagged as destroyed in this
            // stub and nothing is freed, whereas Unity releases the native object.
            obj._destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            if (!Object.IsAlive(c)) return;
            if (c is MonoBehaviour mb)
            {
                Deactivate(mb, true);
                if (mb._awoken)
                {
                    CallMessage(mb, "OnDestroy", null);
                }
                Coroutines.StopOwner(mb);
            }
            c._destroyed = true;
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // This stub marks the root of whatever object is passed, so a call from a child keeps
            // its whole tree; Unity accepts only root objects, or components on them, and warns
            // for a child.
            if (go != null) go.transform.root.gameObject._dontDestroyOnLoad = true;
        }

        // Scene load: every root not kept by DontDestroyOnLoad goes.
        internal static void UnloadScene()
        {
            foreach (var root in Roots().Where(r => !r._dontDestroyOnLoad).ToList()) DestroyNow(root);
        }

        internal static void Reset()
        {
            foreach (var root in Roots().ToList()) DestroyNow(root);
            foreach (var go in _objects.ToList()) go._destroyed = true;
            _objects.Clear();
            _destroyQueue.Clear();
            _delayedDestroys.Clear();
            Coroutines.Clear();
        }
    }
}
