/*
 * Window view for the troop removal dialog. It holds the description and warning texts, the
 * confirm and refuse buttons with their labels, and the unit slider panel. The mediator sets all
 * texts, subscribes to the buttons and drives the panel through PBView. Initialize only passes
 * through to the panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class RemoveTroopsWindowView : BaseWindowView
    {
        [SerializeField] private Text _description;
        [SerializeField] private RemoveTroopsUnitDataContainerView _progressBarView;
        [SerializeField] private Text _warningText;
        
        [SerializeField] private Button _confirmButton;
        [SerializeField] private Text _confirmButtonText;
        [SerializeField] private Button _refuseButton;
        [SerializeField] private Text _refuseButtonText;
        
        public RemoveTroopsUnitDataContainerView PBView { get { return _progressBarView; } }

        /// <summary>
        /// Must run before subscribers rely on SLIDER_CHANGE, because the panel hooks its slider
        /// only here.
        /// </summary>
        public void Initialize()
        {
            _progressBarView.Initialize();
        }
        
        /// <summary>
        /// Exposed so the mediator can add and remove click listeners.
        /// </summary>
        public Button ConfirmButton { get { return _confirmButton; } }
        public Button RefuseButton { get { return _refuseButton; } }

        public void SetDescriptionText(string text)
        {
            _description.text = text;
        }
        
        public void SetWarningText(string text)
        {
            _warningText.text = text;
        }
        
        public void SetConfirmButtonText(string value)
        {
            _confirmButtonText.text = value;
        }
        
        public void SetRefuseButtonText(string value)
        {
            _refuseButtonText.text = value;
        }
    }
}
