/*
 * Click-detection step that, while active, replaces the target button's click event with a new one
 * that carries only the tutorial handler, so the button's own listeners do not run. Dispose puts
 * the original event back.
 */
using Pirates.Managers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Pirates.Tutorial
{
    public sealed class TutorialDetectClickWithoutAction: TutorialDetectClickOnTargetAction
    {
        private Button.ButtonClickedEvent _storedClickedEvent;

        public TutorialDetectClickWithoutAction(UILinkKey key, ArrowDirection rotation)
            : base(key, rotation)
        {
        }

        public override void Dispose()
        {
            base.Dispose();

            if(null != _btnAction)
            {
                _btnAction.onClick = _storedClickedEvent;
                // The tutorial handler is also removed from the restored original event.
                _btnAction.onClick.RemoveListener(OnBtnActionClicked);
            }
        }

        protected override void OnLinkAdded(Component component)
        {
            base.OnLinkAdded(component);

            _storedClickedEvent = _btnAction.onClick;
            _btnAction.onClick = new Button.ButtonClickedEvent();
            _btnAction.onClick.AddListener(OnBtnActionClicked);
        }
    }
}
