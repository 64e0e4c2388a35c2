// Stand-in for the Unity engine: assets (Resources, AssetBundle, textures, sprites, materials, sounds, text) as
// blank placeholders unless the project ships them under Resources (see Placeholders).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
        DXT1 = 10,
        DXT5 = 12,
        PVRTC_RGB4 = 32,
        ATC_RGB4 = 35,
        ETC2_RGB = 45,
        ASTC_RGB_4x4 = 48
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var o = (ScriptableObject)Activator.CreateInstance(type, true);
            Scene.CallMessage(o, "Awake", null);
            Scene.CallMessage(o, "OnEnable", null);
            return o;
        }

        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
    }

    public class TextAsset : Object
    {
        private readonly byte[] _bytes;

        public TextAsset() : this("") { }
        public TextAsset(string text) { _bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { _bytes = bytes; }

        public string text
        {
            get
            {
                var skip = _bytes.Length >= 3 && _bytes[0] == 0xEF && _bytes[1] == 0xBB && _bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(_bytes, skip, _bytes.Length - skip);
            }
        }

        public byte[] bytes { get { return _bytes; } }
        public override string ToString() { return text; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 2;
        public virtual int height { get; set; } = 2;
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        /// <summary>
        /// Only checks that data is non-empty: no image is decoded and width and height stay as
        /// constructed, whereas Unity decodes PNG or JPG data and resizes the texture to the image.
        /// </summary>
        public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
    }

    public sealed class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public bool Create() { return true; }
        public void Release() { }

        /// <summary>
        /// Makes a new texture on each call, and ReleaseTemporary does nothing, where Unity reuses
        /// textures from a pool.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
        {
            return new RenderTexture(width, height, depthBuffer) { format = format };
        }

        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public enum RenderTextureFormat
    {
        ARGB32,
        Depth,
        Default
    }

    // No pixels are drawn here: a copy between textures does nothing.
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public Sprite()
        {
            texture = new Texture2D(2, 2);
            rect = new Rect(0, 0, 2, 2);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture != null ? texture.name : "" };
        }
    }

    public sealed class Shader : Object
    {
        /// <summary>
        /// Always returns a shader named as asked, even for a name Unity would not find and would
        /// answer with null.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    // Keeps the properties it is given, so what the code sets it reads back.
    public class Material : Object
    {
        private readonly Dictionary<string, object> _properties = new Dictionary<string, object>();

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            shader = source.shader;
            foreach (var pair in source._properties) _properties[pair.Key] = pair.Value;
            name = source.name;
        }

        public Shader shader { get; set; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetVector("_MainTex_ST"); } set { SetVector("_MainTex_ST", value); } }

        private T Get<T>(string name, T fallback) { object v; return _properties.TryGetValue(name, out v) && v is T t ? t : fallback; }

        /// <summary>
        /// True for any property set before and always for _Color and _MainTex, where Unity asks
        /// the material's shader.
        /// </summary>
        public bool HasProperty(string name) { return _properties.ContainsKey(name) || name == "_Color" || name == "_MainTex"; }
        public void SetColor(string name, Color value) { _properties[name] = value; }
        public Color GetColor(string name) { return Get(name, Color.white); }
        public void SetFloat(string name, float value) { _properties[name] = value; }
        public float GetFloat(string name) { return Get(name, 0f); }
        public void SetTexture(string name, Texture value) { _properties[name] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }
        public void SetVector(string name, Vector4 value) { _properties[name] = value; }
        public Vector4 GetVector(string name) { return Get(name, new Vector4(1, 1, 0, 0)); }
    }

    public sealed class Font : Object
    {
    }

    public sealed class AudioClip : Object
    {
        /// <summary>
        /// Every clip is one second long here, whatever it holds.
        /// </summary>
        public float length { get { return 1f; } }
    }

    public sealed class ResourceRequest : AsyncOperation
    {
        internal Object _asset;

        public Object asset { get { return _asset; } }
    }

    public static class Resources
    {
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type systemTypeInstance) { return Placeholders.Load("res:" + path, path, systemTypeInstance); }

        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        /// <summary>
        /// The asset is loaded at once, during this call, where Unity loads it over later frames.
        /// </summary>
        public static ResourceRequest LoadAsync(string path, Type type) { return new ResourceRequest { _asset = Load(path, type) }; }

        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }

        // What the project ships in that folder; nothing else is known to be there.
        public static Object[] LoadAll(string path, Type type)
        {
            var dir = Path.Combine(Placeholders.ResourcesRoot, path);
            if (!Directory.Exists(dir)) return (Object[])Array.CreateInstance(type, 0);
            var found = Directory.GetFiles(dir).Select(f => Path.Combine(path, Path.GetFileNameWithoutExtension(f)).Replace('\\', '/'))
                .Distinct().Select(p => Load(p, type)).Where(o => o != null).ToArray();
            var result = (Object[])Array.CreateInstance(type, found.Length);
            Array.Copy(found, result, found.Length);
            return result;
        }

        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    public sealed class AssetBundleRequest : AsyncOperation
    {
        internal Object _asset;

        public Object asset { get { return _asset; } }
    }

    public sealed class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundle _bundle;

        public AssetBundle assetBundle { get { return _bundle; } }
    }

    // A bundle this stand-in cannot read: every asset asked of it is a blank placeholder named after the asset.
    public sealed class AssetBundle : Object
    {
        internal static AssetBundle Named(string name) { return new AssetBundle { name = name ?? "" }; }

        public static AssetBundle LoadFromFile(string path) { return Named(Path.GetFileName(path)); }
        public static AssetBundle LoadFromFile(string path, uint crc) { return LoadFromFile(path); }
        public static AssetBundle LoadFromMemory(byte[] binary) { return Named("memory"); }
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) { return new AssetBundleCreateRequest { _bundle = LoadFromMemory(binary) }; }
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary, uint crc) { return LoadFromMemoryAsync(binary); }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
        public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
        public Object LoadAsset(string name, Type type) { return Placeholders.Load("bundle:" + this.name + ":" + name, name, type); }
        public AssetBundleRequest LoadAssetAsync(string name) { return LoadAssetAsync(name, typeof(Object)); }
        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object { return LoadAssetAsync(name, typeof(T)); }
        public AssetBundleRequest LoadAssetAsync(string name, Type type) { return new AssetBundleRequest { _asset = LoadAsset(name, type) }; }
        /// <summary>
        /// Only marks the bundle destroyed and ignores the argument, where Unity given true also
        /// destroys the assets loaded from it.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { _destroyed = true; }
    }

    public static class Caching
    {
        public static bool ready { get { return true; } }
        public static bool CleanCache() { return true; }
    }
}
