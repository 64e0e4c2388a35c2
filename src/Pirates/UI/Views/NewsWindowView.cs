/*
 * Shows one news entry and reports presses of the forward and backward buttons, passing the Id of
 * the entry on display. Button listeners are added in Start and removed in OnDestroy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Pirates.UI.WindowsData;

namespace Pirates.UI.Views
{
    public class NewsWindowView : BaseWindowView
    {
        [SerializeField]
        private Text _newsTitle;
        [SerializeField]
        private Text _description;
        [SerializeField]
        private Image _newsImage;
        [SerializeField]
        private Button _backwardBtn;
        [SerializeField]
        private Button _forwardBtn;
        [SerializeField]
        private Text _newsDate;

        private NewsData _data;

        /// <summary>
        /// Both events pass the Id of the entry now shown, so the subscriber works out which
        /// neighbouring entry to display.
        /// </summary>
        public event Action<int> OnForwardClick;
        public event Action<int> OnBackwardClick;

        /// <summary>
        /// Nothing is raised until SetContent has stored an entry, or when no handler is attached.
        /// </summary>
        private void OnForwardClickHandler()
        {
            if(OnForwardClick != null && _data != null)
            {
                OnForwardClick(_data.Id);
            }
        }

        private void OnBackwardClickHandler()
        {
            if (OnBackwardClick != null && _data != null)
            {
                OnBackwardClick(_data.Id);
            }
        }

        /// <summary>
        /// A null entry is logged and leaves the previous content and stored Id untouched. Each
        /// text or image target is filled only if it is assigned. The window title uses the short
        /// name and the in-body title uses the full name.
        /// </summary>
        public void SetContent(NewsData data)
        {
            if (data == null)
            {
                Debug.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "data is null");
                return;
            }

            _data = data;

            TitleLabel = data.NameShort;

            if (_description)
            {
                _description.text = data.Description;
            }

            if (_newsImage)
            {
                _newsImage.sprite = data.Image;
            }

            if(_newsTitle)
            {
                _newsTitle.text = data.Name;
            }

            if (_newsDate)
            {
                _newsDate.text = data.Date;
            }
        }

        private void Start()
        {
            if(_forwardBtn)
            {
                _forwardBtn.onClick.AddListener(OnForwardClickHandler);
            }

            if (_backwardBtn)
            {
                _backwardBtn.onClick.AddListener(OnBackwardClickHandler);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (_forwardBtn)
            {
                _forwardBtn.onClick.RemoveListener(OnForwardClickHandler);
            }

            if (_backwardBtn)
            {
                _backwardBtn.onClick.RemoveListener(OnBackwardClickHandler);
            }
        }
    }
}
