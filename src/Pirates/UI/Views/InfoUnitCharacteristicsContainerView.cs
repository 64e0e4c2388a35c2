/*
 * Unity view for the characteristics panel. It delegates adding, removing and clearing rows to its
 * progress-bar and text-bar containers, and holds an optional title. The mediator adds rows
 * through AddProgressBar and Addtext, and calls Clear before each refill.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
	public class InfoUnitCharacteristicsContainerView : MonoBehaviour
	{
        [SerializeField]
	    private InfoUpgradeProgressBarContainerView _progressBarContainer;
	    [SerializeField]
	    private InfoUpgradeTextBarContainerView _textBarContainer;
        [SerializeField]
	    private Text _title;
	    
        public InfoUpgradeProgressBarBaseView AddProgressBar()
        {
            return _progressBarContainer.AddProgressBar();
        }
        
        public InfoUpgradeTextBaseView Addtext()
        {
            return _textBarContainer.AddTextBar();
        }

        public void RemoveProgressBar(InfoUpgradeProgressBarBaseView removeView)
        {
            _progressBarContainer.RemoveProgressBar(removeView);
        }
        
        public void RemoveTextBar(InfoUpgradeTextBaseView removeView)
        {
            _textBarContainer.RemoveTextBar(removeView);
        }

        public void SetTitleText(string value)
        {
            // The title is optional; if no Text is assigned in the inspector, the call does
            // nothing.
            if (_title != null)
            {
                _title.text = value;
            }
        }

        /// <summary>
        /// Clears both containers in one call, which the mediator does before adding new rows.
        /// </summary>
        public void Clear()
        {
            _progressBarContainer.Clear();
            _textBarContainer.Clear();
        }
	}
}
