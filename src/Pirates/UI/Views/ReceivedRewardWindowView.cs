/*
 * Shows a single received reward as an icon, a count string, a bottom text and a confirm label,
 * each set through its setter. Tapping the icon button opens an info bubble with ChestName,
 * anchored to that button. The bubble is made from its prefab on the first tap and reused after
 * that.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class ReceivedRewardWindowView:BaseWindowView
    {
        #region  Inspector

        [SerializeField] 
        private Text _bottomText;

        [SerializeField] 
        private ImageOverride _itemIcon;

        [SerializeField] 
        private Text _itemCount;

        [SerializeField]
        private Text _confirmButtonText;

        [SerializeField] 
        private Button _iconButton;

        [SerializeField] 
        private BubbleInfoView _bubbleInfoViewPrefab;
        #endregion

        private BubbleInfoView _bubbleInfoView;

        /// <summary>
        /// The reward's localized name, kept only for the info bubble and not drawn on the window.
        /// </summary>
        public string ChestName { get; set; }

        public void SetBottomText(string value)
        {
            _bottomText.text = value;
        }

        public void SetItemIcon(AsyncSprite icon)
        {
            _itemIcon.SetSprite(icon);
        }

        public void SetItemCount(string count)
        {
            _itemCount.text = count;
        }

        public void SetConfirmButtontext(string value)
        {
            _confirmButtonText.text = value;
        }

        private void Start()
        {
            if (_iconButton)
                _iconButton.onClick.AddListener(OnButtonClick);
        }

        private void OnDestroy()
        {
            // Removes every listener on the icon button, including any not added in Start.
            if (_iconButton)
                _iconButton.onClick.RemoveAllListeners();
        }

        private void OnButtonClick()
        {
            ShowInfoBubble();
        }

        public void ShowInfoBubble()
        {
            if (!_bubbleInfoViewPrefab)
            {
                return;
            }

            // The bubble is made once and kept, so later taps refresh the same instance.
            if (!_bubbleInfoView)
            {
                _bubbleInfoView = _bubbleInfoViewPrefab.GetInstance<BubbleInfoView>();
            }

            if (!_bubbleInfoView)
            {
                return;
            }
            // The anchor is the icon button's transform cast to RectTransform; the cast gives null
            // if it is a plain Transform.
            _bubbleInfoView.SetData(ChestName,_iconButton.transform  as RectTransform);
        }
    }
}
