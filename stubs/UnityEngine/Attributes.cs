// Stand-in for the Unity engine: the inspector and scripting attributes, and the small engine namespaces the code
// names (SceneManagement, Assertions, Serialization, Scripting, Analytics, SocialPlatforms, Profiling).
using System;

namespace UnityEngine
{
    public sealed class SerializeField : Attribute
    {
    }

    public sealed class HideInInspector : Attribute
    {
    }

    public abstract class PropertyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;

        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : PropertyAttribute
    {
        public readonly float height;

        public SpaceAttribute() { height = 8f; }
        public SpaceAttribute(float height) { this.height = height; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class RangeAttribute : PropertyAttribute
    {
        public readonly float min;
        public readonly float max;

        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public class TooltipAttribute : PropertyAttribute
    {
        public readonly string tooltip;

        public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class DisallowMultipleComponent : Attribute
    {
    }

    // Honoured by AddComponent: the required components are added first.
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;
        public Type m_Type2;

        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }

        public string oldName { get; private set; }
    }
}

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception
    {
        /// <summary>
        /// Keeps only the user message when one is given, while Unity shows it ahead of the
        /// assertion's own text such as Value was False.
        /// </summary>
        public AssertionException(string message, string userMessage) : base(userMessage ?? message) { }
    }

    public static class Assert
    {
        public static bool raiseExceptions = true;

        private static void Fail(string message, string userMessage)
        {
            if (raiseExceptions) throw new AssertionException(message, userMessage);
            Debug.LogAssertion(userMessage ?? message);
        }

        public static void IsTrue(bool condition) { if (!condition) Fail("Value was False", null); }
        public static void IsTrue(bool condition, string message) { if (!condition) Fail("Value was False", message); }
    }
}

namespace UnityEngine.SceneManagement
{
    using System.Collections.Generic;

    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    // No scenes are shipped: loading one (at the end of the frame, as the engine does) clears the scene of everything
    // not kept by DontDestroyOnLoad, then raises sceneLoaded, where the program builds what that scene would hold.
    public static class SceneManager
    {
        private static readonly List<KeyValuePair<string, LoadSceneMode>> _pending = new List<KeyValuePair<string, LoadSceneMode>>();

        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { _pending.Add(new KeyValuePair<string, LoadSceneMode>(sceneName, mode)); }

        public static AsyncOperation LoadSceneAsync(string sceneName) { LoadScene(sceneName); return new SceneLoad(sceneName); }

        private sealed class SceneLoad : AsyncOperation
        {
            private readonly string _name;

            public SceneLoad(string name) { _name = name; }

            public override bool isDone { get { return !_pending.Exists(p => p.Key == _name); } }
        }

        internal static void RunPending()
        {
            while (_pending.Count > 0)
            {
                var next = _pending[0];
                _pending.RemoveAt(0);
                if (next.Value == LoadSceneMode.Single) UnityEngine.Scene.UnloadScene();
                var scene = new Scene { name = next.Key };
                sceneLoaded?.Invoke(scene, next.Value);
            }
        }

        internal static void Reset()
        {
            _pending.Clear();
        }
    }
}

namespace UnityEngine.Scripting
{
    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    public class PreserveAttribute : Attribute
    {
    }
}

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static void BeginSample(string name) { }
        public static void EndSample() { }
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        string id { get; }
        bool authenticated { get; }
    }
}
