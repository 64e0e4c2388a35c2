/*
 * Shows a clan wall as a list of message rows under _scrollTransform. Rows parked under _pool are
 * reused before new ones are instantiated from the prefab. SetContent resizes the list to the
 * entity's item count and fills each row, AddMessage puts a new row at the top, and RemoveMessage
 * parks the row with a matching id back in the pool. Row INFO and REMOVE clicks are forwarded
 * through this view's own events, and the write button raises WRITE_MESSAGE.
 */
using UnityEngine;
using UnityEngine.UI;
using Pirates.UI.Views;

namespace Pirates.UI.Windows
{
    public class ClanWallWindowView : BaseWindowView
    {
        [SerializeField]
        private Transform _scrollTransform;
        [SerializeField]
        private Transform _pool;
        [SerializeField]
        private GameObject _prefabObject;
        [SerializeField]
        private Text _writeMessageText;
        [SerializeField]
        private Button _writeMessageButton;

        private OneListener<int> _infoListener = new OneListener<int>();
        public event System.Action<int> INFO
        {
            add { _infoListener.Add(value); }
            remove { _infoListener.Remove(value); }
        }

        private OneListener<int> _removeListener = new OneListener<int>();
        public event System.Action<int> REMOVE
        {
            add { _removeListener.Add(value); }
            remove { _removeListener.Remove(value); }
        }

        private OneListener _writeMessageListener = new OneListener();
        public event System.Action WRITE_MESSAGE
        {
            add { _writeMessageListener.Add(value); }
            remove { _writeMessageListener.Remove(value); }
        }

        #region BaseWindowView implementation
        private void Awake ()
        {
            if (_writeMessageButton)
                _writeMessageButton.onClick.AddListener(_writeMessageListener.Invoke);
        }
        #endregion

        public void SetContent(ClanWallEntity entity)
        {
            if (_writeMessageText)
                _writeMessageText.text = entity.WriteMessage;

            // Surplus rows are parked from the end backwards so the indices of unmoved rows stay
            // valid; for example, 5 rows and 3 items move rows 4 and 3 to the pool.
            for (int i = _scrollTransform.childCount - 1; i >= entity.Items.Count; i--)
                _scrollTransform.GetChild(i).SetParent(_pool, false);

            for (int i = 0; i < entity.Items.Count; i++)
            {
                // A missing row is taken from the pool first and instantiated only when the pool
                // is empty; SetParent appends it, so it lands at index i.
                if (i >= _scrollTransform.childCount)
                {
                    if (_pool.childCount > 0)
                        _pool.GetChild(0).SetParent(_scrollTransform, false);
                    else
                    {
                        GameObject go = GameObject.Instantiate(_prefabObject);
                        go.transform.SetParent(_scrollTransform, false);
                    }
                }

                ClanWallMessageView messageView = _scrollTransform.GetChild(i).GetComponent<ClanWallMessageView>();
                // Rows without a ClanWallMessageView are left unfilled.
                if (messageView == null) continue;

                messageView.SetContent(entity.Items[i]);
                messageView.INFO += InfoHandler;
                messageView.REMOVE += RemoveHandler;
            }
        }

        public void AddMessage(ClanWallMessageEntity entity)
        {
            if (_pool.childCount > 0)
                _pool.GetChild(0).SetParent(_scrollTransform, false);
            else
            {
                GameObject go = GameObject.Instantiate(_prefabObject);
                go.transform.SetParent(_scrollTransform, false);
            }

            // The new row is the last child; after filling, it moves to index 0 so the newest
            // message is first.
            ClanWallMessageView messageView = _scrollTransform.GetChild(_scrollTransform.childCount - 1).GetComponent<ClanWallMessageView>();
            if (messageView == null) return;

            messageView.SetContent(entity);
            messageView.transform.SetSiblingIndex(0);
            messageView.INFO += InfoHandler;
            messageView.REMOVE += RemoveHandler;
        }

        public void RemoveMessage(int messageId)
        {
            for (int i = 0; i < _scrollTransform.childCount; i++)
            {
                ClanWallMessageView messageView = _scrollTransform.GetChild(i).GetComponent<ClanWallMessageView>();
                if (messageView == null) continue;

                // Only the first row with this id is parked; the loop stops there.
                if(messageView.MessageId == messageId)
                {
                    _scrollTransform.GetChild(i).SetParent(_pool, false);
                    break;
                }
            }
        }

        /// <summary>
        /// Row clicks are forwarded with the same id through this view's events.
        /// </summary>
        private void RemoveHandler(int messageId)
        {
            _removeListener.Invoke(messageId);
        }

        private void InfoHandler(int userId)
        {
            _infoListener.Invoke(userId);
        }
    }
}
