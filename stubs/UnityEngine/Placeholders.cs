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
        private const int MaxDepth = 3;
        private static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();
        private static Type[] _allTypes;

        // The engine's own controls keep their defaults, except the parts a control is never built without.
        private static readonly HashSet<string> EngineFieldsFilled = new HashSet<string> { "m_Content", "m_Viewport", "m_TextComponent", "m_FillRect", "m_HandleRect", "m_CaptionText" };

        internal static void Clear() { Assets.Clear(); }

        internal static string ResourcesRoot { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        // Resources.Load: the shipped prefab or text asset, else a blank placeholder (null for a missing TextAsset, as the engine).
        internal static Object Load(string key, string path, Type type)
        {
            type = type ?? typeof(Object);
            Object asset;
            if (!Assets.TryGetValue(key, out asset) || !Object.IsAlive(asset))
            {
                asset = LoadShipped(path) ?? MakeBlank(path, type);
                if (asset == null) return null;
                Assets[key] = asset;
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
            if (File.Exists(basePath + ".prefab")) return ReadPrefab(Path.GetFileName(path), File.ReadAllLines(basePath + ".prefab"));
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

        // A blank asset of a non-component type, named as asked.
        internal static Object NewAsset(Type type, string name)
        {
            Object o;
            if (typeof(ScriptableObject).IsAssignableFrom(type)) o = ScriptableObject.CreateInstance(type);
            else if (type == typeof(Material)) o = new Material((Shader)null);
            else if (type == typeof(Texture2D)) o = new Texture2D(2, 2);
            else if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null) o = (Object)Activator.CreateInstance(type, true);
            else return null;
            o.name = name;
            return o;
        }

        private static GameObject NewPlaceholder(string name, Transform parent, int depth)
        {
            var go = new GameObject(name, parent == null, true);
            go._isPlaceholder = true;
            go._placeholderDepth = depth;
            if (parent != null)
            {
                go._isAsset = false;
                go.transform._parent = parent;
                parent._children.Add(go.transform);
            }
            return go;
        }

        // GetComponent on a placeholder: the asked-for component is added, as the missing prefab would have held it.
        internal static Component AddAsked(GameObject go, Type type)
        {
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Transform)) return null;
            return Scene.AddComponent(go, type);
        }

        // A component on a placeholder gets its serialized engine-object fields filled with blank children.
        internal static void Fill(Component c, int depth)
        {
            foreach (var f in Cloner.SerializedFields(c.GetType()))
            {
                if (f.IsDefined(typeof(HideInInspector), false)) continue;
                if (f.DeclaringType.Assembly == typeof(Object).Assembly && !EngineFieldsFilled.Contains(f.Name)) continue;
                var ft = f.FieldType;
                var current = f.GetValue(c);
                if (current is Object o && Object.IsAlive(o)) continue;
                if (current != null && !(current is Object)) continue;
                if (typeof(Object).IsAssignableFrom(ft))
                {
                    if (depth >= MaxDepth) continue;
                    f.SetValue(c, BlankFor(f.Name, ft, c.transform, depth + 1));
                    continue;
                }
                f.SetValue(c, EmptyValue(ft));
            }
        }

        private static Object BlankFor(string fieldName, Type type, Transform parent, int depth)
        {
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

        // What the engine's deserializer leaves in a serialized field it has no data for.
        private static object EmptyValue(Type ft)
        {
            if (ft == typeof(string)) return "";
            if (ft.IsArray) return Array.CreateInstance(ft.GetElementType(), 0);
            if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(ft);
            if (ft.IsClass && !ft.IsAbstract && (ft.IsDefined(typeof(SerializableAttribute), false) || typeof(Events.UnityEventBase).IsAssignableFrom(ft)) && ft.GetConstructor(Type.EmptyTypes) != null)
            {
                return Activator.CreateInstance(ft);
            }
            return null;
        }

        // The plain-text prefab: one object a line, two spaces of indent a level, "Name: Full.Type, Other.Type".
        private static GameObject ReadPrefab(string name, string[] lines)
        {
            GameObject root = null;
            var stack = new List<GameObject>();
            foreach (var raw in lines)
            {
                if (raw.Trim().Length == 0 || raw.TrimStart().StartsWith("#")) continue;
                var level = (raw.Length - raw.TrimStart(' ').Length) / 2;
                var text = raw.Trim();
                var colon = text.IndexOf(':');
                var objName = colon >= 0 ? text.Substring(0, colon).Trim() : text;
                var go = new GameObject(objName, true, true);
                if (level == 0 || stack.Count == 0)
                {
                    root = root ?? go;
                    stack.Clear();
                }
                else
                {
                    while (stack.Count > level) stack.RemoveAt(stack.Count - 1);
                    var parent = stack[stack.Count - 1].transform;
                    go._isAsset = false;
                    go.transform._parent = parent;
                    parent._children.Add(go.transform);
                }
                stack.Add(go);
                if (colon < 0) continue;
                foreach (var typeName in text.Substring(colon + 1).Split(',').Select(s => s.Trim()).Where(s => s.Length > 0))
                {
                    var type = FindType(typeName);
                    if (type == null)
                    {
                        Debug.LogError("Prefab " + name + ": no type " + typeName);
                        continue;
                    }
                    var c = Scene.AddComponent(go, type);
                    foreach (var f in Cloner.SerializedFields(type))
                    {
                        if (f.GetValue(c) == null && !typeof(Object).IsAssignableFrom(f.FieldType)) f.SetValue(c, EmptyValue(f.FieldType));
                    }
                }
            }
            if (root != null) root.name = name;
            return root;
        }

        internal static Type FindType(string fullName)
        {
            if (_allTypes == null)
            {
                _allTypes = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a =>
                {
                    try { return a.GetTypes(); }
                    catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
                }).ToArray();
            }
            var found = _allTypes.FirstOrDefault(t => t.FullName == fullName);
            if (found == null)
            {
                _allTypes = null;
                foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    found = a.GetType(fullName);
                    if (found != null) break;
                }
            }
            return found;
        }
    }
}
