// Stand-in for the Unity engine: UnityEngine.EventSystems (the EventSystem, pointer events, input modules, UIBehaviour).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system passed in is not kept; Unity's BaseEventData stores it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }

        public bool used { get; private set; }
        public void Use() { used = true; }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerEnter { get; set; }
        public Camera pressEventCamera { get; set; }
    }

    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnRectTransformDimensionsChange() { }

        public virtual bool IsActive() { return isActiveAndEnabled; }
        public bool IsDestroyed() { return _destroyed; }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        public GameObject currentSelectedGameObject { get; private set; }

        protected override void OnEnable()
        {
            if (current == null) current = this;
        }

        protected override void OnDisable()
        {
            // Disabling the current system leaves current null even when another one is enabled;
            // Unity keeps a list of enabled systems and falls back to the next.
            if (current == this) current = null;
        }

        /// <summary>
        /// Only stores the object; Unity's version also sends deselect and select events to the old
        /// and new objects.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer) { currentSelectedGameObject = selected; }

        // Asked of the active input module, as the engine does; no pointer is over the UI unless a module says so.
        public bool IsPointerOverGameObject() { return IsPointerOverGameObject(PointerInputModule.kMouseLeftId); }

        public bool IsPointerOverGameObject(int pointerId)
        {
            foreach (var module in GetComponents<BaseInputModule>())
            {
                if (module.isActiveAndEnabled) return module.IsPointerOverGameObject(pointerId);
            }
            return false;
        }

        public void UpdateModules() { }

        // The stand-in has no graphic raycasters (interface objects are reached by name): nothing is hit.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { raycastResults.Clear(); }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public abstract class BaseInputModule : UIBehaviour
    {
        public abstract void Process();
        public virtual bool IsPointerOverGameObject(int pointerId) { return false; }
        protected EventSystem eventSystem { get { return GetComponent<EventSystem>(); } }

        protected static RaycastResult FindFirstRaycast(List<RaycastResult> candidates)
        {
            return candidates.FirstOrDefault(c => c.gameObject != null);
        }
    }

    public abstract class PointerInputModule : BaseInputModule
    {
        public const int kMouseLeftId = -1;
        private readonly Dictionary<int, PointerEventData> _pointerData = new Dictionary<int, PointerEventData>();

        protected PointerEventData GetLastPointerEventData(int id)
        {
            PointerEventData data;
            _pointerData.TryGetValue(id, out data);
            return data;
        }

        public override bool IsPointerOverGameObject(int pointerId)
        {
            var last = GetLastPointerEventData(pointerId);
            return last != null && last.pointerEnter != null;
        }
    }

    public class StandaloneInputModule : PointerInputModule
    {
        /// <summary>
        /// Does nothing, so no pointer data is ever recorded and IsPointerOverGameObject stays
        /// false; Unity's module reads mouse and touch input here.
        /// </summary>
        public override void Process() { }
    }

    public static class ExecuteEvents
    {
        // Delivers to the first object from target up the hierarchy that has an enabled handler; what a handler throws
        // is logged, as the engine's event system does.
        internal static bool ExecuteHierarchy<T>(GameObject target, Action<T> action) where T : IEventSystemHandler
        {
            for (var t = target.transform; t != null; t = t.parent)
            {
                var handlers = t.gameObject.GetComponents<T>();
                var any = false;
                foreach (var h in handlers)
                {
                    if (h is Behaviour b && !b.isActiveAndEnabled) continue;
                    try
                    {
                        action(h);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                    any = true;
                }
                if (any) return true;
            }
            return false;
        }
    }
}
