using System.Collections.Generic;
using Pirates.UI.Entity;
using UI.Windows.ShopGems;
using Pirates.UI.Windows.ShopGems.Placeholders;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Common.Data;

namespace Pirates.UI.Views
{
    public class ShopGemsView : BaseWindowView, IStore
    {
        /// <summary>
        /// Префаб предмета для покупки
        /// </summary>
        [SerializeField] private GameObject _baseLotPrefab;

        /// <summary>
        /// Префаб слота с таймером
        /// </summary>
        [SerializeField] private GameObject _timeLotPrefab;
        
        /// <summary>
        /// Скрол
        /// </summary>
        [SerializeField] private ScrollRect _scrollRect;
        
        /// <summary>
        /// Объект, служащий пулом 
        /// </summary>
        [SerializeField] private Transform _poolTransform;
        
        [SerializeField] private BubbleInfoView _bubbleInfoViewPrefab;
        [SerializeField] private DynamicList _dynamicList;
        
        private BubbleInfoView _bubbleInfoView;
        
        /// <summary>
        /// Слушатель для покупки
        /// </summary>
        private OneListener<int> _clickListener = new OneListener<int>();
        
        /// <summary>
        /// Слушатель для обновления
        /// </summary>
        private OneListener _clickRefreshListener = new OneListener();
        
        /// <summary>
        /// Слушатель для открытия окна с пиратами
        /// </summary>
        private OneListener<int> _clickDetailesListener = new OneListener<int>();
        
        /// <summary>
        /// Слушатель по инфо
        /// </summary>
        private OneListener<ItemLevelCount, RectTransform> _itemInfoListener = new OneListener<ItemLevelCount, RectTransform>();

        /// <summary>
        /// Слушатель в чест сундука с ресурсами
        /// </summary>
        private OneListener<ItemLevelCount> _chestListener = new OneListener<ItemLevelCount>();
        
        /// <summary>
        /// Список элементов
        /// </summary>
        private List<LotEntity> _lots;
        
        /// <summary>
        /// Смещение для подсказок по предметам
        /// </summary>
        private Vector2 _offSet = new Vector2{y = 20};
        
        /// <summary>
        /// Слот с таймером
        /// </summary>
        private List<TimeLotView> _timeLots = new List<TimeLotView>();
        
        /// <summary> На покупку </summary>
        public event System.Action<int> CLICK_BUY
        {
            add { _clickListener.Add(value); }
            remove { _clickListener.Remove(value); }
        }

        /// <summary> На обновить </summary>
        public event System.Action CLICK_REFRESH
        {
            add { _clickRefreshListener.Add(value); }
            remove { _clickRefreshListener.Remove(value); }
        }

        /// <summary> Показать детальную информацию </summary>
        public event System.Action<int> CLICK_DETAILES
        {
            add { _clickDetailesListener.Add(value); }
            remove { _clickDetailesListener.Remove(value); }
        }

        /// <summary> Инфо по предмету </summary>
        public event System.Action<ItemLevelCount, RectTransform> ITEM_INFO
        {
            add { _itemInfoListener.Add(value); }
            remove { _itemInfoListener.Remove(value); }
        }

        /// <summary> Сундук с ресурс по покупке полного набора, в качестве бесплатной пачки</summary>
        public event System.Action<ItemLevelCount> CHEST
        {
            add { _chestListener.Add(value);}
            remove { _chestListener.Remove(value);}
        }
        
        private void Awake()
        {
            // The list reads its row count and rows from this view through IStore, so this must be
            // set before the list asks for any rows.
            _dynamicList.Storage = this;
        }

        /// <summary>
        /// Установить заголовоки окна
        /// </summary>
        /// <param name="refreshTitle">Заголовок для обновления</param>
        /// <param name="refresh">Обновить слот</param>
        /// <param name="titleTimer">Заголовок для таймера</param>
        public void SetContent(string refreshTitle, string refresh,string titleTimer)
        {
        }

        /// <summary>
        /// Добавить слот с таймером
        /// </summary>
        public void AddTimeLot(List<TimeLotEntity> lotEntity)
        {
        }

        /// <summary>
        /// Обновить таймер
        /// </summary>
        /// <param name="row">ряд с таймером</param>
        public void UpdateTimeLot(int row)
        {
            _dynamicList.UpdateItemContent(row, false);
        }

        /// <summary>
        /// Проскролить в вверх
        /// </summary>
        public void ScrollToTop()
        {
            if (_scrollRect)
            {
                // In a ScrollRect, 1 is the top of the content and 0 is the bottom.
                _scrollRect.verticalNormalizedPosition = 1;
            }
        }

        public string RefreshTime
        {
            set
            {
            }
        }
        
        /// <summary>
        /// Показать всех доступных пиратов
        /// </summary>
        private void ShowAllHandler(int purchaseId)
        {
            _clickDetailesListener.Invoke(purchaseId);
        }

        /// <summary>
        /// This returns the live list, not a copy.
        /// </summary>
        public List<TimeLotView> TimeLotViews
        {
            get { return _timeLots; }
        }

        /// <summary>
        /// Купить
        /// </summary>
        private void BuyHandler(int purchaseId)
        {
            _clickListener.Invoke(purchaseId);
        }

        /// <summary>
        /// Показать иформацию по предмету на который нажали
        /// </summary>
        public void ShowInfoBubble(string text, RectTransform transf)
        {
            // With no prefab or empty text, nothing is shown and any existing bubble is left
            // unchanged.
            if (!_bubbleInfoViewPrefab || string.IsNullOrEmpty(text))
                return;
                        // одноразовая инициализация
            if (!_bubbleInfoView)
            {
                _bubbleInfoView = PoolExtentions.GetInstance<BubbleInfoView>(_bubbleInfoViewPrefab);
            }
            // If no instance was obtained, the field stays null, so the next call tries again.
            if(!_bubbleInfoView)
                return;
            // The offset is applied on every call, which moves the bubble by 20 on y from the
            // tapped transform.
            _bubbleInfoView.offSet = _offSet;
            _bubbleInfoView.SetData(text, transf);
        }

        public int ChildCount()
        {
            // Lots must be called first, because _lots is null until then.
            return _lots.Count;
        }

        public IDynamicScrollItem GetItem(int row)
        {
            // Any lot that is not a BaseLotEntity is built as a timed slot, and its entity is read
            // with an "as" cast to TimeLotEntity.
            if ((_lots[row] as BaseLotEntity) != null)
            {
                var item = _dynamicList.GetPoolObject<BaseLotPlaceholder>();
                item.Row = row;
                item.SetContent(_lots[row] as BaseLotEntity);
                item.CLICK += BuyHandler;
                return item;
            }
            else
            {
                var item = _dynamicList.GetPoolObject<TimeLotView>();
                item.Row = row;
                item.SetContent(_lots[row] as TimeLotEntity);
                item.BUY += BuyHandler;
                item.SHOW_ALL += ShowAllHandler;
                // Chest and item-info taps go straight to the outer listeners without passing
                // through a handler of this view.
                item.CHEST += _chestListener.Invoke;
                item.ITEM_INFO += _itemInfoListener.Invoke;
                return item;
            }
        }

        public void UpdateItem(int row, IDynamicScrollItem item)
        {
            // Only timed slots whose entity is a TimeLotEntity get new text here; every other row
            // is left as it is.
            var lot = item as TimeLotView;
            if (lot == null) return;
            var entity = _lots[row] as TimeLotEntity;
            if (entity == null) return;
            // Only the timer text is refreshed; the rest of the slot keeps the content set when it
            // was built.
            lot.TimeText = entity.Time;
        }

        public void Lots(List<LotEntity> list)
        {
            // The list is kept by reference, so ChildCount and GetItem see any later changes the
            // caller makes to it.
            _lots = list;
            // The list is reloaded after the assignment so that rows are built from the new lots.
            _dynamicList.ReloadData();
        }
    }
}
