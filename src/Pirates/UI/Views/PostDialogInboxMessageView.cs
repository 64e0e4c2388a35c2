/*
 * A pooled row for a received message in the dialog list. SetData copies a message entity into the
 * texts and avatar, and SetNullContent resets them. The IDynamicScrollItem members let the list
 * place the row and measure its height from the message text. A click on the avatar button raises
 * AvatarClick with the row's UserId. The button listener is attached in OnEnable and removed in
 * OnDisable, so clicks arrive only while the object is enabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Pirates.UI.Entity;

namespace Pirates.UI.Views
{
    [ExecuteInEditMode]
    public class PostDialogInboxMessageView : MonoBehaviour, IDisposable, IDynamicScrollItem
    {
        [SerializeField]
        private ImageOverride _icon;
        [SerializeField]
        private Image _iconBackground;
        [SerializeField]
        private Button _iconButton;
        [SerializeField]
        private Image _background;
        [SerializeField]
        private Text _name;
        [SerializeField]
        private Text _message;
        [SerializeField]
        private Text _date;
        [SerializeField]
        private Text _time;

        /// <summary>
        /// Backed by a OneListener field rather than a plain delegate. The window view adds its
        /// handler each time it hands this row out from the pool.
        /// </summary>
        public event Action<int> AvatarClick
        {
            add
            {
                _avatarClick.Add(value);
            }
            remove
            {
                _avatarClick.Remove(value);
            }
        }
        
        #region Monobehaviour

        private void OnEnable()
        {
            if (_iconButton != null)
            {
                _iconButton.onClick.AddListener(OnAvatarClickHandler);
            }
        }

        private void OnDisable()
        {
            if (_iconButton != null)
            {
                _iconButton.onClick.RemoveListener(OnAvatarClickHandler);
            }
        }

        #endregion
        /// <summary>
        /// The entity is kept in Data because Height measures Data.Message, not the label text. The
        /// Text setters skip any component that is not assigned.
        /// </summary>
        public void SetData(PostMessageEntity data)
        {
            MessageId = data.MessageId;
            UserId = data.UserId;
            Type = data.Type;
            Avatar = data.Avatar;
            Name = data.Name;
            Message = data.Message;
            Date = data.Date;
            Time = data.Time;
            Data = data;
        }

        #region IDisposable

        public void Dispose()
        {
            SetNullContent();
        }

        #endregion

        /// <summary>
        /// -1 and empty strings mark an unused pooled row. Data becomes null, and Height reads
        /// Data.Message, so Height needs SetData to run again first.
        /// </summary>
        public void SetNullContent()
        {
            MessageId = -1;
            UserId = -1;
            Type = -1;
            Avatar = null;
            Name = string.Empty;
            Message = string.Empty;
            Date = string.Empty;
            Time = string.Empty;
            Data = null;
        }

        public long MessageId
        {
            get;
            private set;
        }
        
        public int UserId
        {
            get;
            private set;
        }
        
        public int Type
        {
            get;
            private set;
        }

        private PostMessageEntity Data
        {
            get;
            set;
        }
        
        /// <summary>
        /// Write-only: the sprite is passed to AsyncImageUtils, and nothing keeps it to read back.
        /// </summary>
        public AsyncSprite Avatar
        {
            set
            {
                if (_icon != null)
                {
                    AsyncImageUtils.SetSprite(_icon, value);
                }
            }
        }
        
        public Sprite IconBackgroundSprite
        {
            get
            {
                if (_iconBackground != null)
                {
                    return _iconBackground.sprite;
                }
                return null;
            }
            set
            {
                if (_iconBackground != null)
                {
                    _iconBackground.sprite = value;
                }
            }
        }
        
        public string Name
        {
            get
            {
                if (_name != null)
                {
                    return _name.text;
                }
                return string.Empty;
            }
            set
            {
                if (_name != null)
                {
                    _name.text = value;
                }
            }
        }
        
        public string Message
        {
            get
            {
                if (_message != null)
                {
                    return _message.text;
                }
                return string.Empty;
            }
            set
            {
                if (_message != null)
                {
                    _message.text = value;
                }
            }
        }
        
        public string Date
        {
            get
            {
                if (_date != null)
                {
                    return _date.text;
                }
                return string.Empty;
            }
            set
            {
                if (_date != null)
                {
                    _date.text = value;
                }
            }
        }
        
        public string Time
        {
            get
            {
                if (_time != null)
                {
                    return _time.text;
                }
                return string.Empty;
            }
            set
            {
                if (_time != null)
                {
                    _time.text = value;
                }
            }
        }
        
        #region IDynamicScrollItem

        private float _parentWidth;
        private int _row;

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

        public float Height
        {
            get
            {
                // The message is laid out in an area 375 units narrower than the parent and 600
                // high. The preferred height is divided by the scale factor, and 137 is added for
                // the rest of the row. For example, a parent width of 1080 gives the text 705
                // units, and a 60-unit text height at scale 1 gives 197. This needs both _message
                // and Data to be set.
                var rect = new Vector2(_parentWidth - 375, 600);
                var generator = new TextGenerator();
                var settings = _message.GetGenerationSettings(rect);
                var result = generator.GetPreferredHeight(Data.Message, settings) / settings.scaleFactor;
                return result + 137;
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

        /// <summary>
        /// A plain cast, so the object's transform must be a RectTransform.
        /// </summary>
        public RectTransform RectTransform
        {
            get
            {
                return (RectTransform)transform;
            }
        }

        #endregion

        private readonly OneListener<int> _avatarClick = new OneListener<int>();

        /// <summary>
        /// Sends the stored UserId, which is -1 after SetNullContent.
        /// </summary>
        private void OnAvatarClickHandler()
        {
            _avatarClick.Invoke(UserId);
        }
    }
}
