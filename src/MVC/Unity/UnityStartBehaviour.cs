/*
 * Bootstraps the game from Awake: creates a GameContext, attaches application, logger and UI layer
 * components to this game object, installs each as a named Link, initializes the context between
 * the PreinitializeContext and PostInitializeContext hooks, and finally adds a UnityTickBehaviour
 * fed with the context's ITick. With DelayType.None or Time the sequence runs in one call through
 * InitializeNow. With Frame it first waits the given number of frames, then runs the enumerable
 * InitializeBehaviour, which spreads context initialization over frames within a per-frame time
 * budget.
 */
using System;
using System.Collections;
using System.Linq;
using MVC.Applications;
using MVC.Logger;
using UnityEngine;

namespace MVC.Unity
{
    public class UnityStartBehaviour : MonoBehaviour
    {
        public enum DelayType
        {
            None,
            Frame,
            Time
        }

        /// <summary>
        /// Null until initialization creates the context.
        /// </summary>
        [HideInInspector]
        public GameContext Context;

        /// <summary>
        /// Seconds to wait, read only with DelayType.Time.
        /// </summary>
        [Range(0, 100)]
        [HideInInspector]
        [SerializeField]
        private float _initializeDelayTime = 0;
        /// <summary>
        /// End-of-frame waits before initializing, read only with DelayType.Frame.
        /// </summary>
        [Range(0, 100)]
        [HideInInspector]
        [SerializeField]
        private int _initializeDelayFrame = 1;

        [SerializeField]
        private DelayType _initializeDelayType = DelayType.None;

        /// <summary>
        /// Milliseconds of initialization steps allowed before yielding to the next frame; used
        /// only on the Frame path.
        /// </summary>
        [SerializeField]
        [Range(5, 5000)]
        private int _initializationTimePerFrame = 10;

        protected virtual GameContext ContextFactory()
        {
            return new GameContext();
        }

        /// <summary>
        /// Yields each step of Context.InitializeAsync, so an override can add steps around them.
        /// </summary>
        protected virtual IEnumerable InitializeContext()
        {
            foreach (var enumerator in Context.InitializeAsync())
            {
                yield return enumerator;
            }
        }

        protected virtual void PreinitializeContext()
        {
        }

        protected virtual void PostInitializeContext()
        {
        }

        protected virtual void Awake()
        {
            switch (_initializeDelayType)
            {
                case DelayType.Frame:
                    StartCoroutine(DelayToStartFrame(_initializeDelayFrame));
                    break;
                case DelayType.Time:
                    StartCoroutine(DelayToStartTime(_initializeDelayTime));
                    break;
                // None and any other value initialize immediately, inside Awake.
                default:
                    InitializeNow();
                    break;
            }
        }

        private IEnumerator DelayToStartFrame(int frames)
        {
            // With frames set to 1, one end-of-frame wait passes before initialization starts;
            // with 0 or less it starts at once.
            while (frames > 0)
            {
                yield return new WaitForEndOfFrame();

                frames--;
            }

            StartCoroutine(EnumInitializeNow());
        }

        private IEnumerator DelayToStartTime(float delay)
        {
            // With no positive delay there is no wait, so InitializeNow runs synchronously within
            // the StartCoroutine call made in Awake.
            if (delay > 0)
            {
                yield return new WaitForSeconds(delay);
            }

            InitializeNow();
        }

        private IEnumerator EnumInitializeNow()
        {
            // Environment.TickCount counts milliseconds; with a budget of 10, steps run until at
            // least 10 ms have passed since the last yield, then the clock resets after an
            // end-of-frame wait.
            var startTime = Environment.TickCount;

            foreach (var none in InitializeBehaviour())
            {
                var diff = Environment.TickCount - startTime;

                if (diff >= _initializationTimePerFrame)
                {
                    startTime = Environment.TickCount;

                    yield return new WaitForEndOfFrame();
                }
            }
        }

        private void InitializeNow()
        {
            // Same install order as InitializeBehaviour; only the way the context is initialized
            // differs.
            Context = ContextFactory();

            var appBehaviour = gameObject.AddComponent<UnityApplicationBehaviour>();

            Context.Install(new Context.Link(appBehaviour, typeof (IApplication), "application"));

            var loggerBehaviour = gameObject.AddComponent<UnityLoggerBehaviour>();

            Context.Install(new Context.Link(loggerBehaviour, typeof (ILogger), "logger"));

            // An existing UILayers component is reused so the object never gets a second one.
            var uiLayers = gameObject.GetComponent<UILayers>();

            if (uiLayers == null)
            {
                uiLayers = gameObject.AddComponent<UILayers>();
            }

            Context.Install(new Context.Link(uiLayers, typeof (IUILayers), "uiLayers"));

            PreinitializeContext();

            Context.Initialize();

            PostInitializeContext();

            // Added last, so Update cannot tick the context before it is initialized.
            var tickBehaviour = gameObject.AddComponent<UnityTickBehaviour>();

            // A null ITick leaves the tick component idle.
            tickBehaviour.Tick = Context.Get<ITick>();
        }

        protected IEnumerable InitializeBehaviour()
        {
            Context = ContextFactory();

            var appBehaviour = gameObject.AddComponent<UnityApplicationBehaviour>();

            Context.Install(new Context.Link(appBehaviour, typeof(IApplication), "application"));

            var loggerBehaviour = gameObject.AddComponent<UnityLoggerBehaviour>();

            Context.Install(new Context.Link(loggerBehaviour, typeof(ILogger), "logger"));

            var uiLayers = gameObject.GetComponent<UILayers>();

            if (uiLayers == null)
            {
                uiLayers = gameObject.AddComponent<UILayers>();
            }

            Context.Install(new Context.Link(uiLayers, typeof(IUILayers), "uiLayers"));

            PreinitializeContext();

            foreach (var enumerator in InitializeContext())
            {
                yield return enumerator;
            }

            PostInitializeContext();

            var tickBehaviour = gameObject.AddComponent<UnityTickBehaviour>();

            tickBehaviour.Tick = Context.Get<ITick>();
        }

        protected virtual void AddBehaviours()
        {
            // Child object named after the context, gathering one UnityBehaviour per linked
            // instance.
            var contextParent = new GameObject(Context.ToString());

            contextParent.transform.parent = gameObject.transform;

            // Distinct keeps an instance linked under several types from appearing twice.
            var objects = Context.Links.Select(l => l.Instance).Distinct();

            foreach (object obj in objects)
            {
                GameObject behaviour;

                // Linked contexts get their own child object; other instances share components on
                // the context object.
                if (typeof(Context.IContext).IsAssignableFrom(obj.GetType()))
                {
                    behaviour = new GameObject(obj.ToString())
                    {
                        transform = {parent = contextParent.transform}
                    };

                    behaviour.AddComponent<UnityBehaviour>().Target = obj;
                }
                else
                {
                    var comp = contextParent.AddComponent<UnityBehaviour>();

                    comp.Target = obj;
                }
            }
        }
    }
}
