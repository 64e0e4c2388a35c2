// Stand-in for the Unity engine: the built-in scene components (Camera with its projection math, renderers,
// colliders with ray casts, Canvas, animation, particles, audio, text meshes) as plain state holders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum PrimitiveType
    {
        Sphere = 0,
        Capsule = 1,
        Cylinder = 2,
        Cube = 3,
        Plane = 4,
        Quad = 5
    }

    public enum LightShadows
    {
        None = 0,
        Hard = 1,
        Soft = 2
    }

    public enum EventType
    {
        MouseDown = 0,
        MouseUp = 1,
        MouseMove = 2,
        MouseDrag = 3,
        KeyDown = 4,
        KeyUp = 5,
        ScrollWheel = 6,
        Repaint = 7,
        Layout = 8,
        Ignore = 11,
        Used = 12,
        None = 11
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    public sealed class Camera : Behaviour
    {
        [SerializeField] private float _fieldOfView = 60f;
        public float fieldOfView { get { return _fieldOfView; } set { _fieldOfView = value; } }
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public RenderTexture targetTexture { get; set; }
        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
        public Rect pixelRect { get { return new Rect(0, 0, pixelWidth, pixelHeight); } }
        public float aspect { get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; } }

        public static Camera main
        {
            get
            {
                var cams = allCameras;
                // With no camera tagged MainCamera, this falls back to any camera, where Unity
                // returns null.
                return cams.FirstOrDefault(c => c.tag == "MainCamera") ?? cams.FirstOrDefault();
            }
        }

        public static Camera[] allCameras { get { return Object.FindObjectsOfType<Camera>(); } }

        /// <summary>
        /// Renders nothing in this stub, unlike Unity.
        /// </summary>
        public void Render() { }

        private float HalfHeightAt(float distance)
        {
            return orthographic ? orthographicSize : distance * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var p = transform.InverseTransformPoint(position);
            var scale = transform.lossyScale;
            p = Vector3.Scale(p, scale);
            var h = HalfHeightAt(p.z);
            if (h == 0f) return new Vector3(0.5f, 0.5f, p.z);
            return new Vector3(0.5f + p.x / (h * aspect) * 0.5f, 0.5f + p.y / h * 0.5f, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var h = HalfHeightAt(position.z);
            var local = new Vector3((position.x - 0.5f) * 2f * h * aspect, (position.y - 0.5f) * 2f * h, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 ScreenToViewportPoint(Vector3 position) { return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z); }

        public Ray ViewportPointToRay(Vector3 position)
        {
            if (orthographic)
            {
                var origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
                return new Ray(origin, transform.forward);
            }
            var far = ViewportToWorldPoint(new Vector3(position.x, position.y, 1f));
            return new Ray(transform.position, far - transform.position);
        }

        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
    }

    public class Renderer : Component
    {
        private Material _material;
        private Material[] _materials;

        public bool enabled { get; set; } = true;
        /// <summary>
        /// Here this only reflects enabled and active state. In Unity it is true only while some
        /// camera actually draws the renderer.
        /// </summary>
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
        public Material sharedMaterial { get { return _material; } set { _material = value; } }
        /// <summary>
        /// The getter returns the shared material itself, unlike Unity, which gives each renderer
        /// its own copy on first access. With none set, it makes a new one with no shader.
        /// </summary>
        public Material material { get { return _material ?? (_material = new Material((Shader)null) { name = name }); } set { _material = value; } }
        public Material[] materials { get { return _materials ?? new[] { material }; } set { _materials = value; } }
        /// <summary>
        /// The box is centred on the transform and sized by its scale, not by any mesh extents as
        /// in Unity.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
        public int sortingOrder { get; set; }
        public bool receiveShadows { get; set; } = true;
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
        public float velocityScale { get; set; }
        public float lengthScale { get; set; } = 2f;
    }

    public sealed class Light : Behaviour
    {
        public LightShadows shadows { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            float d;
            if (!enabled || !Intersect(ray, out d) || d > maxDistance) return false;
            hitInfo.point = ray.GetPoint(d);
            hitInfo.distance = d;
            // The normal always faces back along the ray rather than out of the struck surface as
            // in Unity.
            hitInfo.normal = -ray.direction;
            hitInfo._collider = this;
            return true;
        }

        internal virtual bool Intersect(Ray ray, out float distance) { return bounds.IntersectRay(ray, out distance); }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds
        {
            get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); }
        }
    }

    public sealed class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        private float WorldRadius { get { var s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)); } }

        public override Bounds bounds { get { var r = WorldRadius; return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r) * 2f); } }

        internal override bool Intersect(Ray ray, out float distance)
        {
            var c = transform.TransformPoint(center);
            var r = WorldRadius;
            var oc = ray.origin - c;
            var b = Vector3.Dot(oc, ray.direction);
            var disc = b * b - (oc.sqrMagnitude - r * r);
            distance = 0f;
            if (disc < 0f) return false;
            var s = Mathf.Sqrt(disc);
            var t = -b - s;
            // A ray starting inside the sphere still hits it at its exit point. Unity's ray casts
            // skip colliders that contain the ray's origin.
            if (t < 0f) t = -b + s;
            if (t < 0f) return false;
            distance = t;
            return true;
        }
    }

    public class Collision
    {
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers); }

        // The nearest enabled collider of an active object on the given layers that the ray meets.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            var found = false;
            foreach (var go in Scene.LiveObjects())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (var col in go.GetComponents<Collider>())
                {
                    RaycastHit hit;
                    if (col.Raycast(ray, out hit, maxDistance) && (!found || hit.distance < hitInfo.distance))
                    {
                        hitInfo = hit;
                        found = true;
                    }
                }
            }
            return found;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
        {
            RaycastHit hit;
            return Raycast(new Ray(origin, direction), out hit, maxDistance, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, float maxDistance)
        {
            RaycastHit hit;
            return Raycast(ray, out hit, maxDistance, DefaultRaycastLayers);
        }
    }

    public sealed class Canvas : Behaviour
    {
        public float scaleFactor { get; set; } = 1f;
        public int sortingOrder { get; set; }
        public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } }

        public Canvas rootCanvas
        {
            get
            {
                var c = this;
                for (var t = transform.parent; t != null; t = t.parent)
                {
                    var p = t.GetComponent<Canvas>();
                    if (p != null) c = p;
                }
                return c;
            }
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public sealed class AnimationState
    {
        public string name { get; set; }
        public float length { get; set; } = 1f;
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public bool enabled { get; set; }
        public float weight { get; set; }
    }

    // Keeps the named states it was told to play; no clip data is ever loaded here.
    public sealed class Animation : Behaviour, IEnumerable
    {
        private readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();
        private string _playing;

        public bool isPlaying { get { return _playing != null; } }

        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                // An unknown name creates and stores a new state rather than giving null as Unity
                // does.
                if (!_states.TryGetValue(name, out s)) _states[name] = s = new AnimationState { name = name };
                return s;
            }
        }

        public bool Play() { _playing = "default"; return true; }
        /// <summary>
        /// Always reports success, even for a name with no clip, where Unity returns false.
        /// </summary>
        public bool Play(string animation) { _playing = this[animation].name; return true; }
        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public void Stop() { _playing = null; }
        public void Stop(string name) { if (_playing == name) _playing = null; }
        public bool IsPlaying(string name) { return _playing == name; }
        public IEnumerator GetEnumerator() { return _states.Values.ToList().GetEnumerator(); }
    }

    // Keeps its parameters and the state it was told to play; no transitions or clips run here. The animator's
    // states are not art here: a shipped prefab states what a state's clip switches, as
    // `Animator {m_States=[{name=Show; on=[A, B]; off=[C]}]}`. A trigger of a state's name, set while the animator
    // is active and enabled, or a Play of it, enters that state and switches its objects on and off.
    public class Animator : Behaviour
    {
        [Serializable]
        public class State
        {
            public string name;
            public GameObject[] on;
            public GameObject[] off;
        }

        [SerializeField] private State[] m_States;
        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();

        public float speed { get; set; } = 1f;
        public bool isInitialized { get { return isActiveAndEnabled; } }
        public string currentState { get; private set; }

        public void SetTrigger(string name)
        {
            _parameters[name] = true;
            if (isActiveAndEnabled && Enter(name)) _parameters.Remove(name);
        }

        private bool Enter(string stateName)
        {
            currentState = stateName;
            var state = m_States == null ? null : m_States.FirstOrDefault(s => s != null && s.name == stateName);
            if (state == null) return false;
            foreach (var go in state.on ?? new GameObject[0]) if (go != null) go.SetActive(true);
            foreach (var go in state.off ?? new GameObject[0]) if (go != null) go.SetActive(false);
            return true;
        }

        public void SetBool(string name, bool value) { _parameters[name] = value; }
        public bool GetBool(string name) { object v; return _parameters.TryGetValue(name, out v) && v is bool b && b; }
        public void SetFloat(string name, float value) { _parameters[name] = value; }
        public float GetFloat(string name) { object v; return _parameters.TryGetValue(name, out v) && v is float f ? f : 0f; }
        public void Play(string stateName) { Enter(stateName); }
        public void Play(string stateName, int layer) { Enter(stateName); }
        public void Play(string stateName, int layer, float normalizedTime) { Enter(stateName); }
        /// <summary>
        /// The hash becomes the state's name as its decimal text and switches no objects.
        /// </summary>
        public void Play(int stateNameHash) { currentState = stateNameHash.ToString(); }
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            if (currentState == null || currentState.GetHashCode() != stateNameHash) Play(stateNameHash);
            else Enter(currentState);
        }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            // The hash is the state name's string hash, not Animator.StringToHash of a full path
            // as in Unity.
            return new AnimatorStateInfo { fullPathHash = currentState == null ? 0 : currentState.GetHashCode() };
        }
        public void CrossFade(string stateName, float transitionDuration) { Enter(stateName); }
        public void StartPlayback() { }
        public void StopPlayback() { }
        public void Stop() { }
        /// <summary>
        /// Advances nothing in this stub, unlike Unity.
        /// </summary>
        public void Update(float deltaTime) { }
    }

    public struct AnimatorStateInfo
    {
        public int fullPathHash { get; set; }
    }

    public sealed class ParticleSystem : Component
    {
        private bool _playing;

        public bool loop { get; set; } = true;
        public int maxParticles { get; set; } = 1000;
        public float startSize { get; set; } = 1f;
        public float startRotation { get; set; }
        public float duration { get; set; } = 5f;
        public bool isPlaying { get { return _playing; } }
        public float time { get; set; }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { ForEach(withChildren, p => p._playing = true); }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { ForEach(withChildren, p => p._playing = false); }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { ForEach(withChildren, p => p._playing = false); }
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { ForEach(withChildren, p => p.time = 0f); }
        /// <summary>
        /// Follows only the playing flag, and the withChildren argument is ignored. In Unity a
        /// stopped system stays alive while its particles remain.
        /// </summary>
        public bool IsAlive() { return _playing; }
        public bool IsAlive(bool withChildren) { return _playing; }

        private void ForEach(bool withChildren, Action<ParticleSystem> action)
        {
            if (!withChildren)
            {
                action(this);
                return;
            }
            foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) action(p);
        }
    }

    public sealed class AudioSource : Behaviour
    {
        private bool _playing;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public float time { get; set; }
        /// <summary>
        /// Stays true until Stop or Pause. Unity turns it false once a non-looping clip ends.
        /// </summary>
        public bool isPlaying { get { return _playing && clip != null && isActiveAndEnabled; } }

        public void Play() { _playing = true; time = 0f; }
        /// <summary>
        /// The delay is ignored and playback starts at once.
        /// </summary>
        public void Play(ulong delay) { Play(); }
        public void Stop() { _playing = false; }
        public void Pause() { _playing = false; }
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public int fontSize { get; set; }
    }

    public sealed class GUIText : Behaviour
    {
        public string text { get; set; } = "";
        public Material material { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        /// <summary>
        /// Draws nothing, unlike Unity's scene view gizmos.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);
        }

        public static Ray ScreenPointToRay(Camera cam, Vector2 screenPos)
        {
            return cam != null ? cam.ScreenPointToRay(screenPos) : new Ray(new Vector3(screenPos.x, screenPos.y, -100f), Vector3.forward);
        }

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            var ray = ScreenPointToRay(cam, screenPoint);
            var plane = new Plane(rect.rotation * Vector3.back, rect.position);
            float enter;
            worldPoint = Vector3.zero;
            if (!plane.Raycast(ray, out enter) && Mathf.Abs(Vector3.Dot(ray.direction, plane.normal)) < 1e-9f) return false;
            worldPoint = ray.GetPoint(enter);
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world;
            localPoint = Vector2.zero;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world)) return false;
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) { return RectangleContainsScreenPoint(rect, screenPoint, null); }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector2 local;
            return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local) && rect.rect.Contains(local);
        }

        public static Vector2 PixelAdjustPoint(Vector2 point, Transform elementTransform, Canvas canvas)
        {
            // Always rounds to whole units and ignores the element and canvas. Unity adjusts only
            // for pixel-perfect canvases.
            return new Vector2(Mathf.Round(point.x), Mathf.Round(point.y));
        }
    }

    public struct TextGenerationSettings
    {
        public int fontSize;
        public float scaleFactor;
        public Vector2 generationExtents;
    }

    // Measures text as a fixed-width font would: half the font size a character, lines wrapped to the width.
    public sealed class TextGenerator
    {
        public TextGenerator() { }
        public TextGenerator(int initialCapacity) { }

        public int lineCount { get; private set; }

        private static int Lines(string text, TextGenerationSettings s)
        {
            var charWidth = Math.Max(1f, s.fontSize * 0.5f);
            var perLine = s.generationExtents.x > 0 ? Math.Max(1, (int)(s.generationExtents.x / charWidth)) : int.MaxValue;
            var lines = 0;
            foreach (var line in (text ?? "").Split('\n'))
            {
                lines += Math.Max(1, (line.Length + perLine - 1) / Math.Max(1, perLine));
            }
            return lines;
        }

        public float GetPreferredHeight(string str, TextGenerationSettings settings)
        {
            lineCount = Lines(str, settings);
            return lineCount * Math.Max(1, settings.fontSize) * Math.Max(settings.scaleFactor, 1e-3f);
        }

        public float GetPreferredWidth(string str, TextGenerationSettings settings)
        {
            var longest = (str ?? "").Split('\n').Max(l => l.Length);
            return longest * Math.Max(1, settings.fontSize) * 0.5f * Math.Max(settings.scaleFactor, 1e-3f);
        }

        public void Invalidate() { }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1,
        TwoSided = 2,
        ShadowsOnly = 3
    }
}
