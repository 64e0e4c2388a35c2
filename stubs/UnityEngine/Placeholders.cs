// Stand-in for the Unity engine: blank placeholders for the assets the project does not ship, and the reader of
// the plain-text prefabs it does ship under Resources (see ENGINE_API.md).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Placeholders
    {
        private const int MaxDepth = 6;
        private const int MaxObjects = 600;
        private static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();
        private static Type[] _allTypes;
        private static int _assemblyCount;
        [ThreadStatic] private static int _assetDepth;
        [ThreadStatic] private static int _fillNesting;
        [ThreadStatic] private static int _made;

        // The engine's own controls keep their defaults, except the parts a control is never built without.
        private static readonly HashSet<string> _engineFieldsFilled = new HashSet<string> { "_content", "_viewport", "_textComponent", "_fillRect", "_handleRect", "_captionText", "_sprite" };

        internal static void Clear() { _assets.Clear(); }

        internal static string ResourcesRoot { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        // Resources.Load: the shipped prefab or text asset, else a blank placeholder (null for a missing TextAsset, as the engine).
        internal static Object Load(string key, string path, Type type)
        {
            type = type ?? typeof(Object);
            Object asset;
            if (!_assets.TryGetValue(key, out asset) || !Object.IsAlive(asset))
            {
                asset = LoadShipped(path) ?? MakeBlank(path, type);
                if (asset == null) return null;
                _assets[key] = asset;
            }
            return Fit(asset, path, type);
        }

        private static Object Fit(Object asset, string path, Type type)
        {
            if (type.IsInstanceOfType(asset)) return asset;
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type))
            {
                var c = go.GetComponent(type);
                if (c == null && !type.IsAbstract) c = Scene.AddComponent(go, type);
                return c;
            }
            if (asset is GameObject && (type == typeof(Object) || type.IsInterface)) return asset;
            return MakeBlank(path, type);
        }

        private static Object LoadShipped(string path)
        {
            if (path == null) return null;
            var basePath = Path.Combine(ResourcesRoot, path.Replace('\\', '/'));
            if (File.Exists(basePath + ".prefab")) return PrefabText.Read(Path.GetFileName(path), File.ReadAllLines(basePath + ".prefab"));
            foreach (var ext in new[] { ".txt", ".json", ".bytes", ".xml", ".csv" })
            {
                if (File.Exists(basePath + ext))
                {
                    return new TextAsset(File.ReadAllBytes(basePath + ext)) { name = Path.GetFileName(path) };
                }
            }
            return null;
        }

        internal static Object MakeBlank(string path, Type type)
        {
            var name = path == null ? "" : Path.GetFileName(path.TrimEnd('/'));
            if (type == typeof(TextAsset)) return null;
            if (type == typeof(GameObject) || type == typeof(Object) || typeof(Component).IsAssignableFrom(type) || type.IsInterface)
            {
                var go = NewPlaceholder(name, null, 0);
                go._isAsset = true;
                if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract) Scene.AddComponent(go, type);
                return go;
            }
            if (type.IsAbstract) type = type == typeof(Texture) ? typeof(Texture2D) : null;
            if (type == null) return null;
            return NewAsset(type, name);
        }

        // A blank asset of a non-component type, named as asked; a ScriptableObject's serialized data and asset
        // fields are filled as for a placeholder component.
        internal static Object NewAsset(Type type, string name)
        {
            Object o;
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                o = ScriptableObject.CreateInstance(type);
                Normalize(o, 0);
                _assetDepth++;
                try
                {
                    foreach (var f in Cloner.SerializedFields(type))
                    {
                        if (_assetDepth > MaxDepth || !typeof(Object).IsAssignableFrom(f.FieldType) || f.FieldType.IsAbstract || f.GetValue(o) != null) continue;
                        var isObject = typeof(Component).IsAssignableFrom(f.FieldType) || f.FieldType == typeof(GameObject);
                        f.SetValue(o, isObject ? BlankFor(f.Name + "Prefab", f.FieldType, null, 1) : NewAsset(f.FieldType, f.Name));
                    }
                }
                finally
                {
                    _assetDepth--;
                }
            }
            else if (type == typeof(Material)) o = new Material((Shader)null);
            else if (type == typeof(Texture2D)) o = new Texture2D(2, 2);
            else if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null) o = (Object)Activator.CreateInstance(type, true);
            else return null;
            o.name = name;
            return o;
        }

        private static GameObject NewPlaceholder(string name, Transform parent, int depth)
        {
            _made++;
            var go = new GameObject(name, parent == null, true);
            go._isPlaceholder = true;
            go._placeholderDepth = depth;
            // Its size is art the project does not ship: a blank part is as large as the screen it is laid out on,
            // so that what the code fits into it (a text, a row) has the room the screen gives.
            ((RectTransform)go.transform)._sizeDelta = new Vector2(Screen.width, Screen.height);
            if (parent != null)
            {
                go._isAsset = false;
                go.transform._parent = parent;
                parent._children.Add(go.transform);
            }
            return go;
        }

        // GetComponent on a placeholder: the asked-for component is added, as the missing prefab would have held it;
        // a placeholder that holds a control (a Button) is not grown a second of another kind (a Slider).
        internal static Component AddAsked(GameObject go, Type type)
        {
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Transform)) return null;
            if (typeof(UI.Selectable).IsAssignableFrom(type) && go._components.Any(c => c is UI.Selectable)) return null;
            return Scene.AddComponent(go, type);
        }

        // A component on a placeholder gets its serialized engine-object fields filled with blank children.
        internal static void Fill(Component c, int depth)
        {
            if (_fillNesting == 0) _made = 0;
            _fillNesting++;
            try
            {
                if (c is UI.Selectable selectable && selectable.targetGraphic == null && !(c is UI.InputField))
                {
                    selectable.targetGraphic = c.GetComponent<UI.Image>() ?? Scene.AddComponent(c.gameObject, typeof(UI.Image)) as UI.Image;
                }
                foreach (var f in Cloner.SerializedFields(c.GetType()))
                {
                    if (f.DeclaringType.Assembly == typeof(Object).Assembly && !_engineFieldsFilled.Contains(f.Name)) continue;
                    var current = f.GetValue(c);
                    if (current is Object o && Object.IsAlive(o)) continue;
                    f.SetValue(c, FillValue(f, current, c, depth));
                }
            }
            finally
            {
                _fillNesting--;
            }
        }

        // An engine-object field gets a blank (within the depth and size limits, and not a component type that the
        // object's parents already hold, which would repeat without end); a data field gets what the deserializer
        // leaves, and the engine-object fields inside a [Serializable] class or struct get blanks the same way.
        private static object FillValue(FieldInfo f, object current, Component self, int depth)
        {
            var ft = f.FieldType;
            if (typeof(Object).IsAssignableFrom(ft))
            {
                if (f.IsDefined(typeof(HideInInspector), false)) return current;
                var existing = ft.IsInstanceOfType(self) ? null : Existing(self.transform, ft);
                if (existing != null) return existing;
                if (depth >= MaxDepth || _made >= MaxObjects) return current;
                return BlankFor(f.Name, ft, self.transform, depth + 1);
            }
            var filled = EmptyValue(ft, current, 0);
            if (filled == null) return current;
            if (IsSerializableData(ft) && depth < MaxDepth)
            {
                foreach (var inner in Cloner.SerializedFields(ft))
                {
                    if (typeof(Object).IsAssignableFrom(inner.FieldType) || IsSerializableData(inner.FieldType))
                    {
                        var value = inner.GetValue(filled);
                        if (!(value is Object o && Object.IsAlive(o))) inner.SetValue(filled, FillValue(inner, value, self, depth + 1));
                    }
                }
                return filled;
            }
            return current != null && !ft.IsValueType ? current : filled;
        }

        // A project component the object's parents hold (a part pointing back at its owner), else the one that a
        // shipped prefab around it holds (where it holds several, none is meant; only while that prefab is an asset: in
        // the scene the root holds every window's and HUD's parts): linked as the prefab would link it, instead of a new
        // blank. (A field of the component's own type is left to a blank, so that no chain of such
        // references loops.)
        private static Component Existing(Transform owner, Type type)
        {
            if (!typeof(Component).IsAssignableFrom(type) || type.Assembly == typeof(Object).Assembly) return null;
            for (var t = owner; t != null; t = t.parent)
            {
                var held = t.gameObject._components.FirstOrDefault(c => Object.IsAlive(c) && type.IsInstanceOfType(c));
                if (held != null) return held;
            }
            if (!owner.root.gameObject._isAsset) return null;
            return One(Scene.Subtree(owner.root.gameObject).Where(g => !g._isPlaceholder)
                .SelectMany(g => g._components).Where(c => Object.IsAlive(c) && type.IsInstanceOfType(c)));
        }

        // A field named as a prefab or template refers to an asset, not to a part of the object: its blank stays out
        // of the scene, as a prefab template does.
        private static Object BlankFor(string fieldName, Type type, Transform parent, int depth)
        {
            var lower = fieldName.ToLowerInvariant();
            if (lower.Contains("prefab") || lower.Contains("template")) parent = null;
            if (type == typeof(GameObject)) return NewPlaceholder(fieldName, parent, depth);
            if (type == typeof(Transform) || type == typeof(RectTransform)) return NewPlaceholder(fieldName, parent, depth).transform;
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract) return null;
                var go = NewPlaceholder(fieldName, parent, depth);
                return Scene.AddComponent(go, type);
            }
            if (type.IsAbstract) return type == typeof(Texture) ? new Texture2D(2, 2) { name = fieldName } : null;
            return NewAsset(type, fieldName);
        }

        // What the engine's deserializer leaves in a serialized field it has no data for: "" for a string, an empty
        // array or list, a constructed [Serializable] class; the same inside serialized classes and structs.
        internal static object EmptyValue(Type ft) { return EmptyValue(ft, null, 0); }

        private static object EmptyValue(Type ft, object current, int depth)
        {
            if (current != null && !IsSerializableData(ft)) return current;
            if (ft == typeof(string)) return "";
            if (ft.IsArray) return Array.CreateInstance(ft.GetElementType(), 0);
            if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(ft);
            if (typeof(Events.UnityEventBase).IsAssignableFrom(ft) && !ft.IsAbstract && ft.GetConstructor(Type.EmptyTypes) != null) return Activator.CreateInstance(ft);
            if (ft == typeof(AnimationCurve)) return new AnimationCurve();
            if (!IsSerializableData(ft) || depth > 6) return current;
            var value = current ?? (ft.IsValueType ? Activator.CreateInstance(ft) : ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(ft, true) : null);
            if (value != null) Normalize(value, depth + 1);
            return value;
        }

        private static bool IsSerializableData(Type t)
        {
            return !t.IsAbstract && !t.IsGenericType && !t.IsPrimitive && !t.IsEnum && t.Namespace != "UnityEngine" && t.IsDefined(typeof(SerializableAttribute), false)
                && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Events.UnityEventBase).IsAssignableFrom(t);
        }

        // Fills the empty serialized data fields of an object (a component or a serialized class/struct, boxed).
        internal static void Normalize(object target, int depth)
        {
            foreach (var f in Cloner.SerializedFields(target.GetType()))
            {
                if (typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                var current = f.GetValue(target);
                var filled = EmptyValue(f.FieldType, current, depth);
                if (filled != null && (current == null || f.FieldType.IsValueType)) f.SetValue(target, filled);
            }
        }

        // A shipped prefab's component gets its serialized engine-object fields from its own object and children only:
        // the object named after the field among them, else (for a component type) the one component of that type
        // they hold; where there is none, or several, the field gets a blank of its own. An object elsewhere in the
        // prefab is bound only where the prefab states it ({field=Name}).
        internal static void Wire(Component c)
        {
            foreach (var f in Cloner.SerializedFields(c.GetType()))
            {
                if (f.DeclaringType.Assembly == typeof(Object).Assembly || f.GetValue(c) is Object o && Object.IsAlive(o)) continue;
                var ft = f.FieldType;
                if (!typeof(Object).IsAssignableFrom(ft))
                {
                    var current = f.GetValue(c);
                    var filled = EmptyValue(ft, current, 0);
                    if (filled != null && (current == null || ft.IsValueType)) f.SetValue(c, filled);
                    continue;
                }
                if (f.IsDefined(typeof(HideInInspector), false)) continue;
                var bare = f.Name.TrimStart('_');
                if (bare.StartsWith("m_")) bare = bare.Substring(2);
                Func<GameObject, bool> isNamed = g => g != c.gameObject && string.Equals(g.name.TrimStart('_'), bare, StringComparison.OrdinalIgnoreCase);
                var named = Scene.Subtree(c.gameObject).FirstOrDefault(isNamed);
                Object value = null;
                if (named != null)
                {
                    if (ft == typeof(GameObject)) value = named;
                    else if (typeof(Component).IsAssignableFrom(ft)) value = named.GetComponent(ft) ?? (ft.IsAbstract ? null : Scene.AddComponent(named, ft));
                }
                else if (typeof(Component).IsAssignableFrom(ft) && ft != typeof(Transform) && ft != typeof(RectTransform))
                {
                    value = One(Scene.Subtree(c.gameObject).Where(g => !g._isPlaceholder).SelectMany(g => g._components).Where(x => x != c && Object.IsAlive(x) && ft.IsInstanceOfType(x)));
                }
                if (value == null && (typeof(Component).IsAssignableFrom(ft) || ft == typeof(GameObject)))
                {
                    value = BlankFor(f.Name, ft, c.transform, 1);
                }
                else if (value == null)
                {
                    value = ft.IsAbstract ? null : NewAsset(ft, f.Name);
                }
                f.SetValue(c, value);
            }
        }

        private static T One<T>(IEnumerable<T> found) where T : class
        {
            var two = found.Take(2).ToList();
            return two.Count == 1 ? two[0] : null;
        }

        // A type by full name in the loaded assemblies, else in the program's own folder's assemblies (loaded then).
        internal static Type FindType(string fullName)
        {
            var found = FindLoaded(fullName);
            if (found != null) return found;
            var loaded = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name));
            foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                if (loaded.Contains(Path.GetFileNameWithoutExtension(file))) continue;
                try
                {
                    Assembly.Load(AssemblyName.GetAssemblyName(file));
                }
                catch (Exception)
                {
                    // Not a managed assembly: nothing to look in.
                }
            }
            _allTypes = null;
            return FindLoaded(fullName);
        }

        private static Type FindLoaded(string fullName)
        {
            if (_allTypes == null)
            {
                _assemblyCount = AppDomain.CurrentDomain.GetAssemblies().Length;
                _allTypes = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a =>
                {
                    try { return a.GetTypes(); }
                    catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
                }).ToArray();
            }
            var found = _allTypes.FirstOrDefault(t => t.FullName == fullName);
            if (found == null && AppDomain.CurrentDomain.GetAssemblies().Length != _assemblyCount)
            {
                _allTypes = null;
                return FindLoaded(fullName);
            }
            return found;
        }
    }
}
