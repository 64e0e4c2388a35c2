/*
 * Runs one quest tab. Quest item renders are placed under a layout container and tracked by quest
 * id, and spare renders are reused before new ones are made from the prefab. ClearAllContent
 * disposes the current renders and moves them to the spare list, and ClearUseLessItems later hands
 * the spares back to the pool. While the tab is selected, every add, clear or enable shows the tab
 * object when it has items and shows the empty-state view when it has none. Button events from the
 * empty-state view are passed outward, and apply and buy requests are passed only while the tab is
 * selected.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Common.Data;
using Pirates.Types;
using Utilities.ExtensionsMethods;
using Pirates.UI.WindowsData;

namespace Pirates.UI.Views
{
    /// <summary>
    /// Holds its own item state, so each tab instance keeps a separate collection and spare list.
    /// </summary>
    public class QuestTabBaseView : MonoBehaviour
    {
        [SerializeField]
        private VerticalLayoutGroup _container;
        [SerializeField]
        private QuestItemRender _questItemPrefab;
        [SerializeField]
        protected TabEmptyView _tabEmptyView;
        /// <summary>
        /// Renders now shown, keyed by quest id. With no prefab assigned a null render is stored
        /// under the id, and ClearAllContent skips it.
        /// </summary>
        private Dictionary<int, QuestItemRender> _collection = new Dictionary<int, QuestItemRender>();
        /// <summary>
        /// Disposed renders that are still parented in the container: GetItem reuses them first and
        /// ClearUseLessItems pools whatever is left.
        /// </summary>
        private List<QuestItemRender> _useLessItems = new List<QuestItemRender>();
        /// <summary>
        /// Gates both the empty-state toggling and the apply/buy relays.
        /// </summary>
        private bool _isSelected;

        public event Action OnRefreshButtonClick;

        public event Action<StatusType> OnActivateClick;

        public event Action<IdLevel> OnApplyItem;
        public event Action<IdLevel> OnBuyApplyItem;

        private void OnRefreshButtonClickHandler()
        {
            if (OnRefreshButtonClick != null)
            {
                OnRefreshButtonClick();
            }
        }

        private void OnActivateVipClickHandler(StatusType type)
        {
            if (OnActivateClick != null)
            {
                OnActivateClick(type);
            }
        }

        /// <summary>
        /// Apply requests coming from the empty-state view are dropped unless this tab is selected.
        /// </summary>
        private void OnApplyItemHandler(IdLevel idLevel)
        {
            if (OnApplyItem != null && IsSelected)
            {
                OnApplyItem(idLevel);
            }
        }

        private void OnBuyApplyItemHandler(IdLevel idLevel)
        {
            if (OnBuyApplyItem != null && IsSelected)
            {
                OnBuyApplyItem(idLevel);
            }
        }

        /// <summary>
        /// Setting this does not refresh the view; the next add, clear or enable does.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; }
        }

        /// <summary>
        /// Returns the live dictionary, so edits made through it skip the empty-state refresh.
        /// </summary>
        public Dictionary<int, QuestItemRender> Collection
        {
            get { return _collection; }
        }

        /// <summary>
        /// Stops when there is no empty view or when data converts to false.
        /// </summary>
        public virtual void SetEmptyTabViewData(TabEmptyViewEntity data)
        {
            if (_tabEmptyView == null || !data)
            {
                return;
            }

            _tabEmptyView.TimerLabel = data.TimerText;
            _tabEmptyView.DescriptionText = data.Description;
            _tabEmptyView.RefreshButtonLabel = data.RefreshButtonText;
            _tabEmptyView.ShowTimer = true;
            // Inverse of ActivateVip: TabEmptyView shows the activate button and hides refresh
            // when this is true.
            _tabEmptyView.NeedToActivate = !data.ActivateVip;
            _tabEmptyView.QuestCompletedHint = data.QuestCompletedHint;
            _tabEmptyView.QuestCompletedHint1 = data.QuestCompletedHint1;
            _tabEmptyView.QuestCompletedHint2 = data.QuestCompletedHint2;
            _tabEmptyView.ItemName = data.ItemName;
            _tabEmptyView.ItemDescription = data.ItemDescription;
            _tabEmptyView.ItemQuantity = data.ItemQuantity;
            // Example: a quantity of 0 shows the NotAvailable text, while 3, or even -1, shows
            // Available.
            if (data.ItemQuantity == 0)
                _tabEmptyView.ItemAvaible = data.NotAvailable;
            else
                _tabEmptyView.ItemAvaible = data.Available;
            _tabEmptyView.ItemSprite = data.ItemIcon;
            _tabEmptyView.ItemPrice = data.ItemPrice.ToString();
            _tabEmptyView.IdLevel = data.IdLevel;
            _tabEmptyView.Buy = data.BuyAnd;
            _tabEmptyView.Apply = data.Apply;
        }

        public void UpdateTimer(string remainingTimeFormatted)
        {
            if (_tabEmptyView)
            {
                _tabEmptyView.UpdateTimer(remainingTimeFormatted);
            }
        }

        /// <summary>
        /// The base tab ignores activation changes; only QuestVipTabView reacts to them.
        /// </summary>
        public virtual void VipActivate(bool isActive)
        {
        }

        /// <summary>
        /// Returns null for an id already present and leaves the existing render in place. With no
        /// prefab it still stores and returns null under the new id, so callers must check the
        /// result.
        /// </summary>
        public QuestItemRender AddQuestItem(QuestItemData data)
        {
            if (_collection.ContainsKey(data.Id))
            {
                return null;
            }
            QuestItemRender item = GetItem();
            if (item)
            {
                // Reused spares are already under the container, so only new instances are
                // reparented, keeping local layout coordinates.
                if (item.transform.parent != _container.transform)
                {
                    item.transform.SetParent(_container.transform, false);
                }
                item.transform.localScale = Vector3.one;
                item.gameObject.SetActive(true);
            }
            _collection.Add(data.Id, item);
            UpdateEmptyLabelView();

            return item;
        }

        /// <summary>
        /// Renders are disposed but stay in the container. Calling this, then AddQuestItem for each
        /// quest, then ClearUseLessItems reuses as many renders as needed and pools the rest.
        /// </summary>
        public void ClearAllContent()
        {
            foreach (QuestItemRender item in _collection.Values)
            {
                if (!item)
                {
                    continue;
                }
                item.Dispose();
                _useLessItems.Add(item);
            }
            _collection.Clear();
            UpdateEmptyLabelView();
        }

        /// <summary>
        /// Destroyed entries are skipped, and the list is emptied whatever happens.
        /// </summary>
        public void ClearUseLessItems()
        {
            foreach (QuestItemRender item in _useLessItems)
            {
                if (!item)
                {
                    continue;
                }
                RemoveQuestItem(item);
            }
            _useLessItems.Clear();
        }

        /// <summary>
        /// Pools the render and moves it out of the layout container under the tab itself. Neither
        /// _collection nor the spare list is touched.
        /// </summary>
        public void RemoveQuestItem(QuestItemRender item)
        {
            if (!item)
            {
                return;
            }
            PoolExtentions.PutInPool(item);
            item.transform.SetParent(transform, false);
        }

        /// <summary>
        /// Passing false for both the warning and the timer hides the warning, the completed view
        /// and the quest timer.
        /// </summary>
        public void HideEmptyLabelList()
        {
            if (_tabEmptyView)
            {
                _tabEmptyView.SetActive(false, false);
            }
        }

        /// <summary>
        /// Without a prefab this returns null even when spares exist. Otherwise it takes spares
        /// from the front of the list and makes a new instance only when none are left.
        /// </summary>
        private QuestItemRender GetItem()
        {
            if (!_questItemPrefab)
            {
                return null;
            }
            if (_useLessItems.IsNullOrEmpty())
            {
                return _questItemPrefab.GetInstance();
            }
            QuestItemRender item = _useLessItems[0];
            _useLessItems.Remove(item);
            return item;
        }

        /// <summary>
        /// Example: a selected tab with 0 items turns its own object off and turns the empty view
        /// on; with 2 items the tab is on and the empty view hides its warning and completed panel.
        /// </summary>
        private void UpdateEmptyLabelView()
        {
            if (!_isSelected)
            {
                return;
            }
            bool isEmpty = _collection.IsNullOrEmpty();
            gameObject.SetActive(!isEmpty);
            if (_tabEmptyView)
            {
                _tabEmptyView.SetActive(isEmpty);
            }
        }

        /// <summary>
        /// Every subscription made here is undone in OnDestroy.
        /// </summary>
        private void Awake()
        {
            if (_tabEmptyView)
            {
                _tabEmptyView.OnRefreshButtonClick += OnRefreshButtonClickHandler;
                _tabEmptyView.OnActivateStatus += OnActivateVipClickHandler;
            }
            if (_tabEmptyView)
            {
                _tabEmptyView.OnApplyItem += OnApplyItemHandler;
                _tabEmptyView.OnBuyApplyItem += OnBuyApplyItemHandler;
            }
        }

        /// <summary>
        /// Checks the empty state again each time the tab becomes active.
        /// </summary>
        private void OnEnable()
        {
            UpdateEmptyLabelView();
        }

        private void OnDestroy()
        {
            if (_tabEmptyView)
            {
                _tabEmptyView.OnRefreshButtonClick -= OnRefreshButtonClickHandler;
                _tabEmptyView.OnActivateStatus -= OnActivateVipClickHandler;
            }
            if (_tabEmptyView)
            {
                _tabEmptyView.OnApplyItem -= OnApplyItemHandler;
                _tabEmptyView.OnBuyApplyItem -= OnBuyApplyItemHandler;

            }
        }
    }

    /// <summary>
    /// Uses the base behaviour with no changes.
    /// </summary>
    public class QuestUsualTabView : QuestTabBaseView
    {

    }

    /// <summary>
    /// Adds a description and an activation button label that depend on VIP activation.
    /// </summary>
    public class QuestVipTabView : QuestTabBaseView
    {
        public override void SetEmptyTabViewData(TabEmptyViewEntity data)
        {
            if (_tabEmptyView == null || !data)
            {
                return;
            }

            _tabEmptyView.TimerLabel = data.TimerText;
            // Example: with ActivateVip false the deactivated text is shown, and the activate
            // button, labelled with VipStatus, replaces refresh.
            _tabEmptyView.DescriptionText = data.ActivateVip ? data.Description : data.QuestVipDeactivated;
            _tabEmptyView.ActivateButtonLabel = data.VipStatus;
            _tabEmptyView.RefreshButtonLabel = data.RefreshButtonText;
            _tabEmptyView.ShowTimer = true;
            _tabEmptyView.NeedToActivate = !data.ActivateVip;
            _tabEmptyView.QuestCompletedHint = data.QuestCompletedHint;
            _tabEmptyView.QuestCompletedHint1 = data.QuestCompletedHint1;
            _tabEmptyView.QuestCompletedHint2 = data.QuestCompletedHint2;
            _tabEmptyView.ItemName = data.ItemName;
            _tabEmptyView.ItemDescription = data.ItemDescription;
            _tabEmptyView.ItemQuantity = data.ItemQuantity;
            if (data.ItemQuantity == 0)
                _tabEmptyView.ItemAvaible = data.NotAvailable;
            else
                _tabEmptyView.ItemAvaible = data.Available;
            _tabEmptyView.ItemSprite = data.ItemIcon;
            _tabEmptyView.ItemPrice = data.ItemPrice.ToString();
            _tabEmptyView.IdLevel = data.IdLevel;
            _tabEmptyView.Buy = data.BuyAnd;
            _tabEmptyView.Apply = data.Apply;
        }

        /// <summary>
        /// Swaps only the activate and refresh buttons; the description keeps whatever
        /// SetEmptyTabViewData last chose.
        /// </summary>
        public override void VipActivate(bool isActive)
        {
            if (_tabEmptyView)
            {
                _tabEmptyView.NeedToActivate = !isActive;
            }
        }
    }
}
