// Stand-in for the Unity engine: UnityEngine.Object, Component, Behaviour and GameObject, with the engine's
// null semantics (a destroyed object equals null), the component lookups and Instantiate's deep clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32,
        DontSave = 52,
        HideAndDontSave = 61
    }

    public class Object
    {
        private static int _nextInstanceId;
        private readonly int _instanceId = System.Threading.Interlocked.Increment(ref _nextInstanceId);
        private string _name = "";
        internal bool _destroyed;

        public HideFlags hideFlags { get; set; }

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return _name; }
        internal virtual void SetName(string value) { _name = value ?? ""; }

        public int GetInstanceID() { return _instanceId; }

        public override int GetHashCode() { return _instanceId; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && _destroyed; }
        public override string ToString() { return string.Format("{0} ({1})", name, GetType().FullName); }

        internal static bool IsAlive(Object o) { return (object)o != null && !o._destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, b)) return true;
            var aAlive = IsAlive(a);
            var bAlive = IsAlive(b);
            if (!aAlive && !bAlive) return true;
            return false;
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object exists) { return IsAlive(exists); }

        // Instantiate: GameObjects and components clone their whole hierarchy; other assets are copied.
        public static Object Instantiate(Object original) { return Cloner.Clone(original, null, false, null, null); }
        public static Object Instantiate(Object original, Transform parent) { return Cloner.Clone(original, parent, false, null, null); }
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Cloner.Clone(original, parent, instantiateInWorldSpace, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, null, true, position, rotation); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Cloner.Clone(original, parent, true, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, false, null, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent, false, null, null); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Cloner.Clone(original, parent, worldPositionStays, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Clone(original, null, true, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent, true, position, rotation); }

        public static void Destroy(Object obj) { Scene.Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { Scene.Destroy(obj, t); }
        public static void DestroyObject(Object obj) { Scene.Destroy(obj, 0f); }
        public static void DestroyObject(Object obj, float t) { Scene.Destroy(obj, t); }
        public static void DestroyImmediate(Object obj) { Scene.DestroyNow(obj); }
        /// <summary>
        /// In this stub allowDestroyingAssets is ignored and an asset is destroyed like any other
        /// object. Unity refuses to destroy an asset unless this argument is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { Scene.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target) { Scene.DontDestroyOnLoad(target); }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }

        public static Object[] FindObjectsOfType(Type type)
        {
            var result = new List<Object>();
            foreach (var go in Scene.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) result.Add(go);
                foreach (var c in go._components)
                {
                    if (IsAlive(c) && type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)) result.Add(c);
                }
            }
            return result.ToArray();
        }
    }

    public class Component : Object
    {
        [ThreadStatic] internal static GameObject _constructingFor;
        internal GameObject _gameObject;

        public Component()
        {
            _gameObject = _constructingFor;
        }

        public GameObject gameObject { get { return _gameObject; } }
        public Transform transform { get { return _gameObject != null ? _gameObject.transform : null; } }
        public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }

        internal override string GetName() { return _gameObject != null ? _gameObject.name : base.GetName(); }
        internal override void SetName(string value) { if (_gameObject != null) _gameObject.name = value; else base.SetName(value); }

        public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return _gameObject.GetComponent(type); }
        public Component GetComponent(string type) { return _gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }
        public void GetComponents<T>(List<T> results) { _gameObject.GetComponents(results); }
        public Component[] GetComponents(Type type) { return _gameObject.GetComponents(type); }
        public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return _gameObject.GetComponentInChildren<T>(includeInactive); }
        public Component GetComponentInChildren(Type type) { return _gameObject.GetComponentInChildren(type); }
        public T[] GetComponentsInChildren<T>() { return _gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) { _gameObject.GetComponentsInChildren(includeInactive, result); }
        public void GetComponentsInChildren<T>(List<T> result) { _gameObject.GetComponentsInChildren(false, result); }
        public Component[] GetComponentsInChildren(Type type) { return _gameObject.GetComponentsInChildren(type, false); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return _gameObject.GetComponentsInChildren(type, includeInactive); }
        public T GetComponentInParent<T>() { return _gameObject.GetComponentInParent<T>(); }
        public Component GetComponentInParent(Type type) { return _gameObject.GetComponentInParent(type); }
        public T[] GetComponentsInParent<T>() { return _gameObject.GetComponentsInParent<T>(false); }
        public T[] GetComponentsInParent<T>(bool includeInactive) { return _gameObject.GetComponentsInParent<T>(includeInactive); }
        public void SendMessage(string methodName) { _gameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { _gameObject.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                Scene.EnabledChanged(this);
            }
        }

        internal void SetEnabledSilently(bool value) { _enabled = value; }

        public bool isActiveAndEnabled { get { return _enabled && _gameObject != null && _gameObject.activeInHierarchy; } }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal Transform _transform;
        internal bool _activeSelf = true;
        internal bool _isAsset;
        internal bool _isPlaceholder;
        internal int _placeholderDepth;
        internal bool _dontDestroyOnLoad;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var t in components)
            {
                AddComponent(t);
            }
        }

        internal GameObject(string name, bool isAsset, bool rectTransform = false)
        {
            this.name = name;
            _isAsset = isAsset;
            _transform = rectTransform ? Scene.Construct<RectTransform>(this) : Scene.Construct<Transform>(this);
            _components.Add(_transform);
            Scene.Register(this);
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// This stub keeps any int as the layer. Unity accepts only 0 to 31 and logs an error for
        /// other values.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// This stub accepts any string as a tag. Unity throws when the tag is not defined in the
        /// project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get { return _activeSelf; } }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        public bool activeInHierarchy
        {
            get
            {
                if (!_activeSelf || _destroyed) return false;
                var parent = _transform._parent;
                return parent == null || parent._gameObject.activeInHierarchy;
            }
        }

        // Active in the scene, so its behaviours run (a prefab template held as an asset never does).
        internal bool IsRunning { get { return activeInHierarchy && !_transform.root._gameObject._isAsset; } }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            var wasActive = IsRunning;
            _activeSelf = value;
            Scene.ActiveChanged(this, wasActive);
        }

        public static GameObject Find(string name)
        {
            return Scene.LiveObjects().FirstOrDefault(go => go.activeInHierarchy && Scene.MatchesPath(go, name));
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            // In this stub the primitive gets a MeshRenderer but no MeshFilter or mesh, and every
            // type except Sphere gets a BoxCollider. Unity adds a MeshFilter holding the shape's
            // mesh, gives capsules and cylinders a CapsuleCollider, and gives planes and quads a
            // MeshCollider.
            go.AddComponent<MeshRenderer>();
            if (type == PrimitiveType.Sphere) go.AddComponent<SphereCollider>();
            else go.AddComponent<BoxCollider>();
            return go;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType) { return Scene.AddComponent(this, componentType); }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        // A blank asked for a component on itself grows it, as the missing prefab would hold it; a search of its
        // children (GetComponentInChildren) finds only what is there, as the engine's does of an empty container.
        public Component GetComponent(Type type)
        {
            foreach (var c in _components)
            {
                if (IsAlive(c) && type.IsInstanceOfType(c)) return c;
            }
            return _isPlaceholder ? Placeholders.AddAsked(this, type) : null;
        }

        public Component GetComponent(string type)
        {
            return _components.FirstOrDefault(c => IsAlive(c) && (c.GetType().Name == type || c.GetType().FullName == type));
        }

        public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }

        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

        public Component[] GetComponents(Type type) { return _components.Where(c => IsAlive(c) && type.IsInstanceOfType(c)).ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }

        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            foreach (var go in Scene.Subtree(this))
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                foreach (var c in go._components)
                {
                    if (IsAlive(c) && type.IsInstanceOfType(c)) return c;
                }
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponentsInChildren<T>(includeInactive));
        }

        public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren(false, results); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var result = new List<Component>();
            foreach (var go in Scene.Subtree(this))
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                result.AddRange(go._components.Where(c => IsAlive(c) && type.IsInstanceOfType(c)));
            }
            return result.ToArray();
        }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

        public Component GetComponentInParent(Type type)
        {
            for (var t = _transform; t != null; t = t._parent)
            {
                if (!t._gameObject.activeInHierarchy) continue;
                foreach (var c in t._gameObject._components)
                {
                    if (IsAlive(c) && type.IsInstanceOfType(c)) return c;
                }
            }
            return null;
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            for (var t = _transform; t != null; t = t._parent)
            {
                if (!includeInactive && !t._gameObject.activeInHierarchy) continue;
                result.AddRange(t._gameObject._components.Where(c => IsAlive(c) && c is T).Cast<T>());
            }
            return result.ToArray();
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null); }

        public void SendMessage(string methodName, object value)
        {
            foreach (var c in _components.OfType<MonoBehaviour>().ToList())
            {
                Scene.CallMessage(c, methodName, value);
            }
        }
    }
}
