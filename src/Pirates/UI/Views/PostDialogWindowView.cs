/*
 * The dialog window's view. It holds a copy of the dialog's message entities and serves them to a
 * DynamicList as its store, choosing an inbox or outbox pooled row by each message's Type.
 * Send-button clicks, input edits and avatar clicks from inbox rows are raised again as its own
 * events. The keyboard height reported by KeyboardHeight becomes the bottom padding of the window
 * container. The store must be assigned to the list (through SetData, Clear or UpdateStorage)
 * before Reload, and every Reload scrolls to the bottom.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Pirates.UI.Entity;
using Pirates.UI.Windows;

namespace Pirates.UI.Views
{
    public class PostDialogWindowView : LocalizedWindowView, IStore
    {
        [SerializeField]
        private RectTransform _containerTransform;
        [SerializeField]
        private VerticalLayoutGroup _windowContainer;
        [SerializeField]
        private GameObject _inboxPrefab;
        [SerializeField]
        private GameObject _outboxPrefab;
        [SerializeField]
        private InputFieldOverride _input;
        [SerializeField]
        private Text _inputPlaceholder;
        [SerializeField]
        private KeyboardHeight _keyboardHeight;
        [SerializeField]
        private Button _button;
        [SerializeField]
        private Text _buttonText;
        [SerializeField]
        private ScrollRect _scrollRect;
        [SerializeField]
        private DynamicList _dynamicList;
        
        public event Action SendButtonClick
        {
            add
            {
                _sendButtonClick.Add(value);
            }
            remove
            {
                _sendButtonClick.Remove(value);
            }
        }
        
        public event Action InputEdit
        {
            add
            {
                _inputEdit.Add(value);
            }
            remove
            {
                _inputEdit.Remove(value);
            }
        }
        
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
        
        /// <summary>
        /// The canvas width is read once here and given to every row for height measurement.
        /// Without a CanvasScaler parent it stays 0.
        /// </summary>
        private void Start()
        {
            _canvasScaler = GetComponentInParent<CanvasScaler>();
            if (_canvasScaler)
            {
                _parentWidth = ((RectTransform)_canvasScaler.transform).rect.width;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (_button != null)
            {
                _button.onClick.AddListener(OnSendClick);
            }
            if (_input)
            {
                _input.onValueChanged.AddListener(OnInputValueChanged);
            }
            if (_keyboardHeight != null)
            {
                _keyboardHeight.CHANGE += ChangeHeightKeyboard;
            }
        }

        /// <summary>
        /// RemoveAllListeners clears every listener on the button and the input, not only the ones
        /// added in OnEnable.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();
            if (_button != null)
            {
                _button.onClick.RemoveAllListeners();
            }

            if (_input != null)
            {
                _input.onValueChanged.RemoveAllListeners();
            }
            
            if (_keyboardHeight != null)
            {
                _keyboardHeight.CHANGE -= ChangeHeightKeyboard;
            }
        }

        /// <summary>
        /// Passing true includes inactive children, so localised fields on hidden objects are found
        /// as well.
        /// </summary>
        public override IEnumerable<ALocalizedField> LocalizedFields
        {
            get
            {
                return GetComponentsInChildren<ALocalizedField>(true);
            }
        }
        
        public string InputText
        {
            get
            {
                if (_input != null)
                {
                    return _input.text;
                }
                return string.Empty;
            }
            set
            {
                if (_input != null)
                {
                    _input.text = value;
                }
            }
        }

        public string DefaultInputText
        {
            get
            {
                if (_inputPlaceholder != null)
                {
                    return _inputPlaceholder.text;
                }
                return string.Empty;
            }
            set
            {
                if (_inputPlaceholder != null)
                {
                    _inputPlaceholder.text = value;
                }
            }
        }
        
        public string ButtonText
        {
            get
            {
                if (_buttonText != null)
                {
                    return _buttonText.text;
                }
                return string.Empty;
            }
            set
            {
                if (_buttonText != null)
                {
                    _buttonText.text = value;
                }
            }
        }
        
        private readonly OneListener _sendButtonClick = new OneListener();
        private readonly OneListener _inputEdit = new OneListener();
        private readonly OneListener<int> _avatarClick = new OneListener<int>();

        private List<PostMessageEntity> _list = new List<PostMessageEntity>();
        private CanvasScaler _canvasScaler;
        private float _parentWidth;

        /// <summary>
        /// The incoming list is copied, so later changes to the caller's list do not reach the
        /// view. Without reload, only the store is assigned, and the visible rows stay as they were
        /// until the next Reload.
        /// </summary>
        public void SetData(List<PostMessageEntity> list, bool reload = false)
        {
            _list.Clear();
            _list.AddRange(list);
            UpdateStorage();
            if (reload)
            {
                Reload();
            }
        }

        /// <summary>
        /// The message is appended and the list reloaded, which also scrolls to the bottom where
        /// the new message sits.
        /// </summary>
        public void AddMessage(PostMessageEntity entity)
        {
            if (_list == null)
            {
                return;
            }
            _list.Add(entity);
            Reload();
        }

        public void UpdateStorage()
        {
            _dynamicList.Storage = this;
        }
        
        public void Reload()
        {
            _dynamicList.ReloadData();
            // A vertical normalized position of 0 is the bottom of the scroll range, so each
            // reload ends at the last message.
            _scrollRect.verticalNormalizedPosition = 0;
        }

        public void Clear()
        {
            // The store is assigned before the reload, so the list reads the now-empty store.
            UpdateStorage();
            _list.Clear();
            Reload();
        }
        
        #region IDisposable

        public void Dispose()
        {
        }

        #endregion
        
        private void OnAvatarClickHandler(int userId)
        {
            _avatarClick.Invoke(userId);
        }
        
        private void OnSendClick()
        {
            _sendButtonClick.Invoke();
        }
        
        private void OnInputValueChanged(string value)
        {
            _inputEdit.Invoke();
        }
        
        /// <summary>
        /// Changing the padding alone does not trigger a new layout, so the container is marked for
        /// rebuild.
        /// </summary>
        private void ChangeHeightKeyboard(int height)
        {
            if (_windowContainer)
            {
                _windowContainer.padding.bottom = height;
                LayoutRebuilder.MarkLayoutForRebuild(_windowContainer.transform as RectTransform);
            }
        }
        
        #region IStore
        
        public int ChildCount()
        {
            return _list.Count;
        }

        public IDynamicScrollItem GetItem(int row)
        {
            // ElementAtOrDefault gives null for a row outside the list; that case is logged and
            // null is returned.
            var item = _list.ElementAtOrDefault(row);
            if (item == null)
            {
                MVC.Log.Exception(new NullReferenceException());
                return null;
            }
            // Type 0 selects the inbox row; any other value falls through to the outbox row. The
            // avatar handler is added on each fetch of an inbox row.
            if (item.Type == 0)
            {
                var inbox = _dynamicList.GetPoolObject<PostDialogInboxMessageView>();
                inbox.AvatarClick += OnAvatarClickHandler;
                // ParentWidth is set before SetData, so it is in place by the time the list reads
                // Height.
                inbox.ParentWidth = _parentWidth;
                inbox.SetData(item);
                inbox.Row = row;
                return inbox;
            }

            var outbox = _dynamicList.GetPoolObject<PostDialogOutboxMessageView>();
            outbox.ParentWidth = _parentWidth;
            outbox.SetData(item);
            outbox.Row = row;
            return outbox;
          }

        public void UpdateItem(int row, IDynamicScrollItem item)
        {
        }
        #endregion
        
    }
}
