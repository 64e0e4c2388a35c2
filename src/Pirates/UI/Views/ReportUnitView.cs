/*
 * Unity view for one unit entry in a report: an icon and title, plus a button that opens an info
 * bubble with the unit's formatted message. SetData stores the entity for later clicks. The bubble
 * is created lazily from a prefab on the first click and reused after that. Dispose clears only
 * the icon, leaving the title, Id and stored entity in place.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Pirates.UI.Entity;

using Object = UnityEngine.Object;

namespace Pirates.UI.Views
{
    public class ReportUnitView : MonoBehaviour, IDisposable
    {
        [SerializeField]
        private ImageOverride _icon;
        [SerializeField]
        private Image _background;
        [SerializeField]
        private Image _shine;
        [SerializeField]
        private Text _title;
        [SerializeField]
        private Button _itemButton;

        [SerializeField]
        private BubbleInfoView _bubbleInfoViewPrefab;

        private ReportUnitEntity _data;
        private BubbleInfoView _bubbleInfoView;
        private RectTransform _infoBubbleTransform;
        /// <summary>
        /// Bubble offset copied into the bubble on every show: 0 on x, 15 on y.
        /// </summary>
        private Vector2 _offSetInfoBubble = new Vector2()
        {
            x = 0f,
            y = 15f
        };

        public int Id { get; private set; }

        public AsyncSprite IconSprite
        {
            set { if (_icon != null) AsyncImageUtils.SetSprite(_icon, value); }
        }

        public string Title
        {
            get { return _title == null ? string.Empty : _title.text; }
            set { if (_title != null) _title.text = value; }
        }


        /// <summary>
        /// The click listener is added in Start and removed in OnDestroy with RemoveAllListeners,
        /// which also drops any other listener attached to this button.
        /// </summary>
        void Start()
        {
            if (_itemButton)
            {
                _itemButton.onClick.AddListener(OnItemClick);
            }
        }

        void OnDestroy()
        {
            if (_itemButton)
            {
                _itemButton.onClick.RemoveAllListeners();
            }
        }

        public void SetData(ReportUnitEntity data)
        {
            Id = data.Id;
            IconSprite = data.IconSprite;
            Title = data.Title;
            _data = data;
        }

        public void Dispose()
        {
            SetNullContent();
        }

        public void SetNullContent()
        {
            IconSprite = null;
        }

        /// <summary>
        /// SetData must run before a click, because the message is read from the stored entity. The
        /// button's RectTransform is cached once and used as the bubble anchor.
        /// </summary>
        private void OnItemClick()
        {
            if (!_itemButton) return;
            if(!_infoBubbleTransform)
                _infoBubbleTransform = _itemButton.transform as RectTransform;

            ShowInfoBubble(_infoBubbleTransform, _data.FormattedMessage);
        }

        public void ShowInfoBubble(RectTransform transf, string text)
        {
            if (!_bubbleInfoViewPrefab) return;
            if (!_bubbleInfoView)
            {
                _bubbleInfoView = _bubbleInfoViewPrefab.GetInstance();
            }
            if (!_bubbleInfoView) return;

            _bubbleInfoView.offSet = _offSetInfoBubble;
            _bubbleInfoView.SetData(text, transf);
        }
    }
}
