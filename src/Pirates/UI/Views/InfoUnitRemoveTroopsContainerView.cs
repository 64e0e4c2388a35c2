/*
 * Unity view for the dissolve panel: title, hint text, the count slider panel, the dissolve button
 * and its shader switcher. It exposes the count panel, the button and the switcher so the mediator
 * can subscribe to and control them, and otherwise only sets text. Mediate calls Initialize, which
 * initializes the count panel, before subscribing to it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class InfoUnitRemoveTroopsContainerView : MonoBehaviour
    {
        [SerializeField]
        private Text _title;
        [SerializeField]
        private Text _containerDescription;
        
        [SerializeField]
        private CreateTroopsCountPanelView _removeCountContainer;
        [SerializeField]
        private ButtonLabel _dissolveButton;
        [SerializeField]
        private ShaderSwitcher _dissolveButtonShaderSwitcher;

        /// <summary>
        /// Exposes the count panel. The mediator subscribes to its SLIDER_CHANGE and sets its max
        /// and current counts.
        /// </summary>
        public CreateTroopsCountPanelView ProgressBarContainer
        {
            get { return _removeCountContainer; }
        }
        
        public ButtonLabel DissolveButton
        {
            get { return _dissolveButton; }
        }

        public ShaderSwitcher DissolveButtonShaderSwitcher
        {
            get { return _dissolveButtonShaderSwitcher; }
        }
        
        public void Initialize()
        {
            _removeCountContainer.Initialize();
        }
        
        public void SetTitleText(string value)
        {
            _title.text = value;
        }

        public void SetContainerDescription(string text)
        {
            _containerDescription.text = text;
        }
        
        public void SetMaxUnitText(string value)
        {
            // The "max" label is held by the count panel, not by this view.
            _removeCountContainer.SetMaxCountText(value);
        }
        
        public void SetDissolveButtonText(string value)
        {
            _dissolveButton.text = value;
        }
    }
}
