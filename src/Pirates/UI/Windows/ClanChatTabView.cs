/*
 * Unity view for the clan chat tab. It keeps the entity given to SetContent and, as the IStore of
 * its DynamicList, supplies the row count and pooled row views on demand. Validate shows or hides
 * the no-clan, no-messages, background, viewport and input parts from the item count and clan
 * membership. CLICK and CLAN are forwarded through listener objects, and item clicks come in from
 * each pooled chat row. AddMessage does nothing until SetContent has supplied an entity.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Windows
{
    public class ClanChatTabView : MonoBehaviour, IStore
    {
        public event Action<int, float> CHANGE_HEIGHT;
        public event Action<int> CLICK
        {
            add { _clickListener.Add(value); }
            remove { _clickListener.Remove(value); }
        }

        public event Action CLAN
        {
            add { _clanListener.Add(value); }
            remove { _clanListener.Remove(value); }
        }

        [SerializeField]
        private Transform _scrollTransform;

        [SerializeField]
        private GameObject _viewPortObject;

        [SerializeField]
        private Text _noClanText;

        [SerializeField]
        private Button _noClanButton;

        [SerializeField]
        private GameObject _noClanContainer;

        [SerializeField]
        private Text _clanText;

        [SerializeField]
        private GameObject _inputContainer;

        [SerializeField]
        private GameObject _backgroundContainer;

        [SerializeField]
        private Text _noMessagesText;

        [SerializeField]
        private GameObject _noMessagesContainer;
        
        [SerializeField]
        private ScrollRect _scrollRect;
        
        [SerializeField]
        private DynamicList _dynamicList;

        private bool _hasClan;
        private ClanChatTabEntity _entity;
        private CanvasScaler _canvasScaler;
        private float _parentWidth;
        
        private OneListener<int> _clickListener = new OneListener<int>();
        private OneListener _clanListener = new OneListener();

        /// <summary>
        /// The no-clan button raises CLAN directly through the listener.
        /// </summary>
        private void Awake()
        {
            if (_noClanButton)
            {
                _noClanButton.onClick.AddListener(_clanListener.Invoke);
            }
        }

        private void Start()
        {
            _canvasScaler = GetComponentInParent<CanvasScaler>();
            if (_canvasScaler)
            {
                // Each row gets this width, the canvas scaler's rect width less 134 (a 1280-wide
                // canvas gives 1146). Without a parent CanvasScaler it stays 0.
                _parentWidth = ((RectTransform)_canvasScaler.transform).rect.width - 134;
            }
        }

        public void ClearScroll()
        {
            _dynamicList.ClearAll();
        }

        public void SetContent(ClanChatTabEntity entity)
        {
            _hasClan = entity.HasClan;
            _entity = entity;

            // Registering as storage makes the list call ChildCount and GetItem on this view.
            _dynamicList.Storage = this;

            if (_noClanText)
            {
                _noClanText.text = entity.NoClan;
            }

            if (_noClanContainer)
            {
                _noClanContainer.SetActive(!entity.HasClan);
            }

            if (_noMessagesText)
            {
                _noMessagesText.text = entity.NoMessages;
            }

            if (_clanText)
            {
                _clanText.text = entity.Clan;
            }

            Validate();
        }

        /// <summary>
        /// Appends to the entity's own Items list, which is the list the mediator built. It then
        /// reloads the rows, re-runs Validate and moves the scroll to the bottom, since 0 is the
        /// lowest normalized position.
        /// </summary>
        public void AddMessage(ClanChatItemEntityBase entity)
        {
            if (_entity == null)
            {
                return;
            }

            if (_entity.Items.Count == 0)
            {
                entity.IsFirst = true;
            }
            
            _entity.Items.Add(entity);
            _dynamicList.ReloadData();
            Validate();
            
            _scrollRect.verticalNormalizedPosition = 0.0F;
        }

        /// <summary>
        /// Example: with a clan and no items, the no-messages text and the input show while the
        /// background and viewport hide. Without a clan, the no-messages text and the input hide
        /// too.
        /// </summary>
        private void Validate()
        {
            if (_entity == null)
            {
                return;
            }

            if (_noMessagesContainer)
            {
                _noMessagesContainer.SetActive(_entity.Items.Count == 0 && _hasClan);
            }

            if (_backgroundContainer)
            {
                _backgroundContainer.SetActive(_entity.Items.Count > 0);
            }

            if (_viewPortObject)
            {
                _viewPortObject.SetActive(_entity.Items.Count > 0);
            }

            if (_inputContainer)
            {
                _inputContainer.SetActive(_hasClan);
            }
        }

        private void ClickHandler(int userId)
        {
            _clickListener.Invoke(userId);
        }

        /// <summary>
        /// Assumes SetContent already ran; _entity is not null-checked here.
        /// </summary>
        public int ChildCount()
        {
            return _entity.Items.Count;
        }

        /// <summary>
        /// Plain chat entries get a pooled chat row wired to the click forwarder. Any other entry
        /// type is treated as a ban entry and gets a ban row.
        /// </summary>
        public IDynamicScrollItem GetItem(int row)
        {
            if (_entity.Items[row] is ClanChatItemEntity)
            {
                ClanChatItemView itemView = _dynamicList.GetPoolObject<ClanChatItemView>();
                itemView.CLICK += ClickHandler;
                itemView.ParentWidth = _parentWidth;
                itemView.SetContent(_entity.Items[row] as ClanChatItemEntity);
                itemView.Row = row;
                return itemView;
            }
            
            ClanChatBanView banView = _dynamicList.GetPoolObject<ClanChatBanView>();
            banView.SetContent(_entity.Items[row] as ClanChatBanEntity);
            banView.Row = row;
            return banView;
        }

        public void UpdateItem(int row, IDynamicScrollItem item)
        {
        }
    }
}
