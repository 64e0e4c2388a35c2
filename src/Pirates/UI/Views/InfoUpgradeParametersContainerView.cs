/*
 * Holds the parameter rows of the info/upgrade window: progress bar rows and text rows, each kept
 * in its own pooled container, plus an optional title. Add and Remove calls go straight to the
 * matching container, and Clear returns every row to its pool.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class InfoUpgradeParametersContainerView : MonoBehaviour
    {
        [SerializeField] private InfoUpgradeProgressBarContainerView _progressBarContainer;
        [SerializeField] private InfoUpgradeTextBarContainerView _textBarContainer;
        [SerializeField] private GameObject _titleContainer;
        [SerializeField] private Text _title;

        /// <summary>
        /// Returns a pooled or new row that is already parented under the progress bar layout.
        /// </summary>
        public InfoUpgradeProgressBarBaseView AddProgressBar()
        {
            return _progressBarContainer.AddProgressBar();
        }
        
        /// <summary>
        /// Returns a pooled or new text row from the text container.
        /// </summary>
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
            if (_title != null)
            {
                _title.text = value; 
            }
        }
        
        /// <summary>
        /// The title container is toggled along with the section. It is skipped when unassigned.
        /// </summary>
        public void Show()
        {
            if(_titleContainer != null)
            {
                _titleContainer.gameObject.SetActive(true);
            }
            gameObject.SetActive(true);
        }
        
        public void Hide()
        {
            if(_titleContainer != null)
            {
                _titleContainer.gameObject.SetActive(false);
            }
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Returns every active row to its pool. Both containers must be assigned.
        /// </summary>
        public void Clear()
        {
            _progressBarContainer.Clear();
            _textBarContainer.Clear();
        }
    }
}
