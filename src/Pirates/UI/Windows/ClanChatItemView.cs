/*
 * Shows one chat message row in a dynamic scroll list and reports the sender's user id when the
 * player button is clicked. SetContent stores the entity, and the Height property later measures
 * that entity's message to size the row.
 */
using Managers;
using Pirates.Managers;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Windows
{
    public class ClanChatItemView : MonoBehaviour, IDynamicScrollItem
    {
        [SerializeField]
        private GameObject _topLine;
        [SerializeField]
        private Text _timeText;
        [SerializeField]
        private GameObject _vipObject;
        [SerializeField]
        private Text _nameText;
        [SerializeField]
        private Text _messageText;
        [SerializeField]
        private Text _rankText;
        [SerializeField]
        private Button _playerButton;
        [SerializeField]
        private GerbView _gerbView;
        [SerializeField]
        private Text _clanName;
       

        /// <summary>
        /// Kept so Height can measure the message. Height therefore needs SetContent to have run
        /// first.
        /// </summary>
        private ClanChatItemEntity _entity;
        /// <summary>
        /// Set from outside as ParentWidth and used as the text width when measuring. It stays 0
        /// until something assigns it.
        /// </summary>
        private float _parentWidth;
        private int _userId;
        private int _row;

        /// <summary>
        /// Subscribers receive the stored user id, not the entity.
        /// </summary>
        private readonly OneListener<int> _clickListener = new OneListener<int>();
        public event Action<int> CLICK
        {
            add { _clickListener.Add(value); }
            remove { _clickListener.Remove(value); }
        }

        public event Action<int, float> CHANGE_HEIGHT;

        private void Awake()
        {
            if (_playerButton != null)
            {
                _playerButton.onClick.AddListener(ClickHandler);
            }
        }

        /// <summary>
        /// The user id is copied separately so a click reports the id from the last SetContent
        /// call.
        /// </summary>
        public void SetContent(ClanChatItemEntity entity)
        {
            _entity = entity;
            _userId = entity.UserId;

            if (_topLine != null)
            {
                _topLine.SetActive(!entity.IsFirst);
            }

            if (_timeText != null)
            {
                _timeText.text = entity.Time;
            }

            if (_vipObject != null)
            {
                _vipObject.SetActive(entity.IsActiveVip);
            }

            if (_nameText != null)
            {
                _nameText.text = entity.Name;
            }

            if (_messageText != null)
            {
                _messageText.text = entity.Message;
            }

            if (_rankText != null)
            {
                _rankText.text = entity.Rank;
                // The rank label is hidden when the rank is null or empty. The common tab mediator
                // always sends an empty rank.
                _rankText.gameObject.SetActive(!string.IsNullOrEmpty(entity.Rank));
            }

            if(_clanName != null)
            {
                _clanName.text = entity.ClanName;
                _clanName.gameObject.SetActive(entity.ShowClanInfo);
            }

            if (_gerbView != null)
            {
                _gerbView.SetContent(entity.Gerb);
                // The clan name and crest share the ShowClanInfo flag, so they appear and
                // disappear together.
                _gerbView.gameObject.SetActive(entity.ShowClanInfo);
            }
        }

        private void ClickHandler()
        {
            _clickListener.Invoke(_userId);
        }

        public float ParentWidth
        {
            get
            {
                return _parentWidth;
            }
            set
            {
                _parentWidth = value;
            }
        }

        /// <summary>
        /// Messages shorter than 30 characters skip measuring and use a fixed 105. Longer ones are
        /// measured with Unity's TextGenerator using _messageText's settings at width ParentWidth.
        /// The result is divided by scaleFactor to get canvas units, and 65 is added for the rest
        /// of the row. Example: 160 measured at scale factor 2 gives 80 + 65 = 145.
        /// </summary>
        public float Height
        {
            get
            {
                if (_entity.Message.Length < 30)
                {
                    return 105;
                }

                // 400 is only the height of the box handed to GetGenerationSettings.
                // GetPreferredHeight returns the height the text needs at the given width.
                Vector2 size = new Vector2(_parentWidth, 400);
                TextGenerator generator = new TextGenerator();
                TextGenerationSettings generationSettings = _messageText.GetGenerationSettings(size);
                float height = generator.GetPreferredHeight(_entity.Message, generationSettings) / generationSettings.scaleFactor;
                return height + 65;
            }
        }

        public int Row
        {
            get
            {
                return _row;
            }
            set
            {
                _row = value;
            }
        }

        public RectTransform RectTransform
        {
            get
            {
                return transform as RectTransform;
            }
        }
    }
}
