/*
 * Waits for the tutorial block view's link to exist, then queues step 25 and completes. When
 * Dispose finds a custom location input module held, it re-enables the previous module, destroys
 * the custom one and refreshes the event system's module list.
 */
using Pirates.Managers;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Pirates.Tutorial
{
    public sealed class TutorialStep24 : TutorialWaitForExistKey
    {
        private TutorialLocationInputModule _module;
        private BaseInputModule _previousModule;
        public TutorialStep24() : base(UILinkKey.TutorialBlockView) { }

        public override void Dispose()
        {
            base.Dispose();

            if (null != _module)
            {
                _previousModule.enabled = true;
                MonoBehaviour.Destroy(_module);
                _module = null;
                // UpdateModules makes the event system rescan its input modules after the swap.
                EventSystemWrapper.current.UpdateModules();
            }
        }

        protected override bool OnLinkExisted()
        {
            AddAction(new TutorialNextStepAction(25));
            Complete(true);
            return true;
        }
    }
}
