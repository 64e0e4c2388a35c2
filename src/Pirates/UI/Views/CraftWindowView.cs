/*
 * Craft window view that lists craft items in a DynamicList and acts as that list's storage,
 * building each row on request from a pooled CraftItemView. SetData is an enumerator that the
 * mediator steps across frames: it reselects the remembered tab, fetches the data, clears the
 * list's rows and stores the new data. Row clicks are relayed through window-level events, and the
 * info button opens a shared bubble. Dispose removes all subscribers, clears the rows and calls
 * Collect on the pool factory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Pirates.Managers;
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using Utilities.ExtensionsMethods;
using Object = System.Object;

namespace Pirates.UI.Views
{
    public class CraftWindowView : BaseWindowView, IDisposable, IStore
    {
        [SerializeField] private ToggleGroup             _typeToggleGroup;
        [SerializeField] private Toggle[]                _typeToggles;
        [SerializeField] private int                     _defaultIndex;
        [SerializeField] private CraftItemView           _itemPrefab;
        [SerializeField] private GameObject              _itemsContainer;
        [SerializeField] private RectTransform           _rectTransform;
        [SerializeField] private GameObject              _preloader;
        [SerializeField] private BubbleInfoView          _bubbleInfoViewPrefab;
        [SerializeField] private DynamicList             _dynamicList;
        
        private readonly         OneListener<int>        _onChangeType                 = new OneListener<int>();
        private readonly         OneListener<int>        _onClickInfo                  = new OneListener<int>();
        private readonly         OneListener<CraftItemInfo>        _onClickCreation              = new OneListener<CraftItemInfo>();
        private readonly         OneListener<int>        _onClickCharacteristicInfo    = new OneListener<int>();
        private readonly         OneListener<int>        _onClickAddValue              = new OneListener<int>();
        private readonly         OneListener<int>        _onClickTableItemInfo         = new OneListener<int>();

        private readonly         List<CraftItemView>     _items                        = new List<CraftItemView>();
        private                  GameObject              _pool;
        private                  PrefabPoolFactory       _factory;

        private                  List<CraftItemInfo>     _data;
        private                  Int32                   _itemTypeIndex;
        private                  String                  _buttonLocalization;

        /// <summary>
        /// Offset applied to the shared info bubble each time it is shown.
        /// </summary>
        private  Vector2                 _offSetInfoBubble = new Vector2{x=0f,y= -52.25f};

        public Dictionary<int,string> LevelToName { get; set; }
        
        #region EVENTS
        public event Action<Int32>                    OnChangeType
        {
            add => _onChangeType.Add(value);
            remove => _onChangeType.Remove(value);
        }
        public event Action<Int32>                    OnClickInfo
        {
            add => _onClickInfo.Add(value);
            remove => _onClickInfo.Remove(value);
        }
        public event Action<CraftItemInfo>            OnClickCreation
        {
            add => _onClickCreation.Add(value);
            remove => _onClickCreation.Remove(value);
        }
        public event Action<int>                    OnClickCharacteristicInfo
        {
            add => _onClickCharacteristicInfo.Add(value);
            remove => _onClickCharacteristicInfo.Remove(value);
        }
        public event Action<int>                    OnClickAddValue
        {
            add => _onClickAddValue.Add(value);
            remove => _onClickAddValue.Remove(value);
        }
        public event Action<int>                    OnClickTableItemInfo
        {
            add => _onClickTableItemInfo.Add(value);
            remove => _onClickTableItemInfo.Remove(value);
        }
        #endregion EVENTS

        #region INIT
        private void Awake()
        {
            // Creates an inactive child GameObject named Pool and hands it to the prefab factory
            // that rows receive in GetItem.
            _pool = new GameObject("Pool");
            _pool.transform.SetParent(transform,false);
            _pool.SetActive(false);
            _factory = new PrefabPoolFactory(_pool);
            if (_dynamicList)
            {
                // Makes the list call ChildCount and GetItem on this view.
                _dynamicList.Storage = this;
            }
        }

        protected override void OnDestroy()
        {
            // Rows are cleared and the factory collected before the base teardown.
            Clear();
            _factory.Collect();
            base.OnDestroy();
        }

        public bool Preloader
        {
            get { return _preloader.activeSelf; }
            set
            {
                // The items container and the preloader are always set opposite, so only one
                // shows; the getter reads the preloader alone.
                _itemsContainer.SetActive(!value);
                _preloader.SetActive(value);
            }
        }

        protected override void OnDisable()
        {
            // Disabling brings the preloader back, so the next show stays covered until the
            // mediator's load completes.
            Preloader = true;
            base.OnDisable();
        }

        /// <summary>
        /// Each yielded string is a step label that the mediator logs, and each yield is a point
        /// where it may pause until the next frame. SetType switches on the remembered toggle
        /// first, so ChangeType's isOn check can pass and raise OnChangeType.
        /// </summary>
        public IEnumerator SetData(Func<List<CraftItemInfo>> dataProvider, String buttonLocalization)
        {
            yield return "start";
            SetType();
            yield return "SetType";
            ChangeType(_itemTypeIndex);
            yield return "ChangeType";
            // The data provider is only called at this step.
            var data = dataProvider();
            yield return "get data";
            if (data.Capacity < data.Count)
            {
                data.Capacity = data.Count;
            }
            yield return "set capacity";
            
            if (_dynamicList)
            {
                // The list's old rows are cleared before the new data and button label replace the
                // old ones.
                _dynamicList.ClearAll();
            }
            _buttonLocalization   = buttonLocalization;
            _data                 = data;
        }

        public void Clear()
        {
            if (_dynamicList)
            {
                // Only the list rows are cleared; _data is kept.
                _dynamicList.ClearAll();
            }
        }

        public void Dispose()
        {
            _onChangeType.RemoveAll();
            _onClickInfo.RemoveAll();
            _onClickCreation.RemoveAll();
            _onClickCharacteristicInfo.RemoveAll();
            _onClickAddValue.RemoveAll();
            _onClickTableItemInfo.RemoveAll();
            Clear();
            _factory.Collect();
            if (_bubbleInfoViewPrefab)
            {
                _bubbleInfoViewPrefab.gameObject.SetActive(false);
                // The shared bubble is hidden and reparented back under this view.
                _bubbleInfoViewPrefab.transform.parent = this.transform;
            }
        }

        #endregion INIT

        #region PROPERTIES
        
        public float ScrollPosition
        {
            get
            {
                if (_rectTransform != null)
                {
                    // The local y of _rectTransform serves as the scroll offset; -1 is returned
                    // when no transform is assigned.
                    return _rectTransform.localPosition.y;
                }

                return -1f;
            }
            set
            {
                if (_rectTransform != null)
                {
                    // Only y changes; x and z are kept.
                    var pos = new Vector3(_rectTransform.localPosition.x, value, _rectTransform.localPosition.z);
                    _rectTransform.localPosition = pos;
                }
            }
        }

        public Boolean EnableTabs
        {
            get { return _typeToggleGroup != null ? _typeToggleGroup.gameObject.activeSelf : false; }
            set { if(_typeToggleGroup != null) _typeToggleGroup.gameObject.SetActive(value); }
        }
        
        
        public void ChangeType(Int32 index)
        {
            // An out-of-range index returns early; for example, with 3 toggles the valid indices
            // are 0 to 2.
            if (index < 0 || index > _typeToggles.Length - 1)
            {
                return;
            }

            var toggle = _typeToggles[index];
            // The index is stored and the event fires only when that toggle is already on.
            if(toggle != null && toggle.isOn) {
                _itemTypeIndex = index;
                _onChangeType.Invoke(_itemTypeIndex);
            }
        }

        private void SetType()
        {
            // ElementAtOrDefault returns null for an out-of-range index, so a bad stored index
            // leaves every toggle unchanged.
            var toggle = _typeToggles.ElementAtOrDefault(_itemTypeIndex);
            if (toggle != null) {
                toggle.isOn = true;
            }
        }


        #endregion PROPERTIES
        
        #region HANDLERS

        private void OnClickInfoHandler(Int32 value)
        {
            _onClickInfo.Invoke(value);
        }

        private void OnClickCreationHandler(CraftItemInfo value)
        {
            _onClickCreation.Invoke(value);
        }

        private void OnClickCharacteristicInfoHandler(Int32 value)
        {
            _onClickCharacteristicInfo.Invoke(value);
        }

        private void OnClickAddValueHandler(Int32 value)
        {
            _onClickAddValue.Invoke(value);
        }
        
        private void OnClickTableItenInfoHandler(Int32 value)
        {
            _onClickTableItemInfo.Invoke(value);
        }
        /// <summary>
        /// Reuses the single bubble instance from the serialized field, shifted down by 52.25, and
        /// fills it with the level names for the clicked transform.
        /// </summary>
        private void ShowInfoBubble(RectTransform transf)
        {
            if (!_bubbleInfoViewPrefab)
            {
                return;
            }
            _bubbleInfoViewPrefab.gameObject.SetActive(true);
            _bubbleInfoViewPrefab.offSet = _offSetInfoBubble;
            _bubbleInfoViewPrefab.SetData(LevelToName,transf);
        }
        #endregion HANDLERS

        #region STORAGE IMPLEMENTATION
        
        public int ChildCount()
        {
            // Null or empty data counts as zero rows.
            if (_data.IsNullOrEmpty())
            {
                return 0;
            }

            return _data.Count;
            
        }

        public IDynamicScrollItem GetItem(int row)
        {
            // Returns null when there is no list, no data, or the row is out of range.
            if (!_dynamicList || _data.IsNullOrEmpty() || !_data.IsIndexInRange(row))
            {
                return null;
            }

            var item = _dynamicList.GetPoolObject<CraftItemView>();
            item.Row = row;
            // Null row data or a null buff list counts as zero buffs.
            var quantity = _data[row] != null && _data[row].Buffs != null ? _data[row].Buffs.Count : 0;
            // Row height grows by 82 per buff; for example, 3 buffs give 610 + 246 = 856.
            var height = 610f + quantity * 82f;
            item.Height = height;
            item._quantity = quantity;
            item.Factory = _factory;
            item.SetData(_data[row]);
            item.LevelToName = LevelToName;
            item.ButtonCreateLabel = _buttonLocalization;
            // Row events are routed to this view's relay handlers, which re-raise them on the
            // window-level events.
            item.OnClickInfo += OnClickInfoHandler;
            item.OnClickCreation += OnClickCreationHandler;
            item.OnClickCharacteristicInfo += OnClickCharacteristicInfoHandler;
            item.OnClickAddValue += OnClickAddValueHandler;
            item.OnClickTableItenInfo += OnClickTableItenInfoHandler;
            item.OnClickInfoButton += ShowInfoBubble;
            return item;
        }

        /// <summary>
        /// Has no body, so a row's content is only set in GetItem.
        /// </summary>
        public void UpdateItem(int row, IDynamicScrollItem item)
        {
        }
        #endregion STORAGE IMPLEMENTATION
    }
}
