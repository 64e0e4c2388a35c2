/*
 * Runs the objects window: a shop or my-items pad and five rubric toggles select one of ten scroll
 * lists, which the view fills with the matching objects. SetContent stores the data, writes the
 * tab labels and wires every scroll once with the managers, the entity and click forwarding. It
 * then filters the objects by ownership and rubric, sorts them and hands them to the selected
 * scroll. Toggle changes update the pad flag or the rubric index and refilter in deferred mode,
 * and switching to a different scroll runs over frame ends through coroutines.
 * LocalizationManager, SpriteManager and ObjectWindowEntity must be set before the first
 * SetContent, because they are copied to the scrolls only once.
 */
using DG.Tweening;
using Pirates.Managers;
using Pirates.ObjectsWindow;
using Pirates.UI.WindowsData;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utilities;
using Utilities.ExtensionsMethods;
using System.Linq;

namespace Pirates.UI.Views
{
    public class ObjectsWindowView : BaseWindowView
    {
        [SerializeField] Text _shopTitle;
        [SerializeField] Text _myItemTitle;

        [SerializeField] Text _chestsText;
        [SerializeField] Text _resourcesText;
        [SerializeField] Text _accelerationText;
        [SerializeField] Text _militaryText;
        [SerializeField] Text _otherText;

        [SerializeField] Toggle _shopToggle;
        [SerializeField] Toggle _myObjectsToggle;
        /// <summary>
        /// Element order matters: Start wires element 0 to the chest handler through element 4 to
        /// the others handler, and OpenRubricks turns on the element at the given index.
        /// </summary>
        [SerializeField, Tooltip("1.Chest 2.Resources 3.Boost 4.Army 5.Others")] Toggle[] _rubricks;

        /// <summary>
        /// SetCurrentScroll picks element (my items ? 5 : 0) + rubric index; for example, my items
        /// with rubric index 2 picks element 7.
        /// </summary>
        [SerializeField, Tooltip("0.ShopChest 1.ShopResources 2.ShopBoost 3.ShopArmy 4.ShopOthers 5.MyChest 6.MyResources 7.MyBoost 8.MyArmy 9.MyOthers")]
        private Pirates.ObjectsWindow.ScrollComponent[] _objetsScrolls;

        [SerializeField] Text _emptyListText;

        [SerializeField] GameObject _emptyListWrapper;

        public event Action<ObjectData> OnObjectClick
        {
            add { _OnObjectClick.Add(value); }
            remove { _OnObjectClick.Remove(value); }
        }
        public ObjectWindowEntity ObjectWindowEntity { get; set; }

        public ISpriteManager SpriteManager { get; set; }

        public LocalizationManager LocalizationManager { get; set; }

        /// <summary>
        /// Together with _rubricksIndex, this selects both the filter in SetTogglesContent and the
        /// scroll in SetCurrentScroll.
        /// </summary>
        private bool _isMyItemOpen;
        private int _rubricksIndex;

        private ObjectsWindowData _data;

        protected OneListener<ObjectData> _OnObjectClick = new OneListener<ObjectData>();

        private Pirates.ObjectsWindow.ScrollComponent _currentScroll;
        /// <summary>
        /// Scrolls are wired only once, so later changes to the managers or the entity are not
        /// passed on.
        /// </summary>
        private bool _isScrollInitialized;

        /// <summary>
        /// These hold the last filtered, sorted list and whether it was pushed immediately;
        /// SetCurrentScroll and its coroutines read them later, possibly frames afterwards.
        /// </summary>
        private ObjectData[] _dataArray;
        private bool _dataAddType;

        private void Start()
        {
            if (_shopToggle)
            {
                _shopToggle.onValueChanged.AddListener(OnShopToggleClick);
            }
            if (_myObjectsToggle)
            {
                _myObjectsToggle.onValueChanged.AddListener(OnMyObjectsToggleClick);
            }

            // A missing array only skips the rubric wiring; the pad toggles are already wired.
            if (_rubricks == null) { return; }
            if (_rubricks.Length > 0 && _rubricks[0])
            {
                _rubricks[0].onValueChanged.AddListener(OnChestToggleClick);
            }
            if (_rubricks.Length > 1 && _rubricks[1])
            {
                _rubricks[1].onValueChanged.AddListener(OnResourcesToggleClick);
            }
            if (_rubricks.Length > 2 && _rubricks[2])
            {
                _rubricks[2].onValueChanged.AddListener(OnBoostToggleClick);
            }
            if (_rubricks.Length > 3 && _rubricks[3])
            {
                _rubricks[3].onValueChanged.AddListener(OnArmyToggleClick);
            }
            if (_rubricks.Length > 4 && _rubricks[4])
            {
                _rubricks[4].onValueChanged.AddListener(OnOthersToggleClick);
            }
        }

        private void OnDestroy()
        {
            if (_shopToggle)
            {
                _shopToggle.onValueChanged.RemoveListener(OnShopToggleClick);
            }
            if (_myObjectsToggle)
            {
                _myObjectsToggle.onValueChanged.RemoveListener(OnMyObjectsToggleClick);
            }

            if (_rubricks == null) { return; }
            if (_rubricks.Length > 0 && _rubricks[0])
            {
                _rubricks[0].onValueChanged.RemoveListener(OnChestToggleClick);
            }
            if (_rubricks.Length > 1 && _rubricks[1])
            {
                _rubricks[1].onValueChanged.RemoveListener(OnResourcesToggleClick);
            }
            if (_rubricks.Length > 2 && _rubricks[2])
            {
                _rubricks[2].onValueChanged.RemoveListener(OnBoostToggleClick);
            }
            if (_rubricks.Length > 3 && _rubricks[3])
            {
                _rubricks[3].onValueChanged.RemoveListener(OnArmyToggleClick);
            }
            if (_rubricks.Length > 4 && _rubricks[4])
            {
                _rubricks[4].onValueChanged.RemoveListener(OnOthersToggleClick);
            }

            base.OnDestroy();
        }


        /// <summary>
        /// Null data keeps the previous content. Scrolls are initialized before the list is built,
        /// so they already have their managers when data arrives. With addItemsImmediate false, a
        /// scroll that was already current gets its data at once, while a newly selected one gets
        /// it at the second frame end.
        /// </summary>
        public void SetContent(ObjectsWindowData data
            , bool addItemsImmediate = false)
        {
            if (data == null) { return; }

            _data = data;

            SetEntitys();

            InitializeScroll();
            SetTogglesContent(addItemsImmediate);
        }

        /// <summary>
        /// Once Start has run, setting isOn to a new value fires OnShopToggleClick, which may
        /// already rebuild the list. The flag is set again afterwards, so the pad is recorded even
        /// when no handler ran.
        /// </summary>
        public void OpenPad(bool isShop)
        {
            if (_shopToggle)
            {
                _shopToggle.isOn = isShop;
            }
            _isMyItemOpen = !isShop;
        }
        /// <summary>
        /// Same pattern as OpenPad: once wired, the toggle's handler switches the rubric and
        /// rebuilds, and the index is stored either way.
        /// </summary>
        public void OpenRubricks(int index)
        {
            if (_rubricks != null && _rubricks.Length > index)
            {
                _rubricks[index].isOn = true;
            }
            _rubricksIndex = index;
        }

        /// <summary>
        /// Returns each bonus list and the objects list to ListPool and drops _data, so
        /// SetTogglesContent does nothing until SetContent runs again.
        /// </summary>
        public void CleanContent()
        {
            if(_data != null)
            {
                foreach (var objectData in _data.ObjectsData)
                {
                    if (objectData == null || objectData.Bonuses.IsNullOrEmpty()) { continue; }
                    ListPool.Push(objectData.Bonuses.ToList());
                }
                ListPool.Push(_data.ObjectsData);
                _data = null;
            }
        }

        /// <summary>
        /// Clearing IsDataSet lets the next immediate SetTogglesContent push data to the scroll
        /// again; force also calls the scroll's own ResetData.
        /// </summary>
        public void ResetData(bool force = false)
        {
            if (_objetsScrolls.IsNullOrEmpty())
            {
                return;
            }
            foreach (var scroll in _objetsScrolls)
            {
                if (!scroll)
                {
                    continue;
                }
                scroll.IsDataSet = false;

                if (force)
                {
                    scroll.ResetData();
                }
            }
        }

        public void ResetScrollPosition()
        {
            if (_objetsScrolls.IsNullOrEmpty())
            {
                return;
            }
            foreach (var scroll in _objetsScrolls)
            {
                if (!scroll)
                {
                    continue;
                }
                scroll.ResetScrollPosition();
            }

        }

        private void SetEntitys()
        {
            // Without an entity, no label is changed.
            if (!ObjectWindowEntity) { return; }

            TitleLabel = ObjectWindowEntity.WindowTitle;

            if (_shopTitle)
            {
                _shopTitle.text = ObjectWindowEntity.ShopTabTitle;
            }
            if (_myItemTitle)
            {
                _myItemTitle.text = ObjectWindowEntity.MyItemTabTitle;
            }
            if (_chestsText)
            {
                _chestsText.text = ObjectWindowEntity.ChestTab;
            }
            if (_resourcesText)
            {
                _resourcesText.text = ObjectWindowEntity.ResourceTab;
            }
            if (_accelerationText)
            {
                _accelerationText.text = ObjectWindowEntity.AccelerationTab;
            }
            if (_militaryText)
            {
                _militaryText.text = ObjectWindowEntity.MilitaryTab;
            }
            if (_otherText)
            {
                _otherText.text = ObjectWindowEntity.OtherTab;
            }
            if (_emptyListText)
            {
                _emptyListText.text = ObjectWindowEntity.EmptyList;
            }
        }

        /// <summary> Set shop items or my items dependt of togggle value </summary>
        private void SetTogglesContent(bool addItemImmediate = true)
        {
            if(_data == null) { return; }

            if (_data.ObjectsData.IsNullOrEmpty())
            {
                return;
            }

            var list = ListPool.Pop<ObjectData>();

            foreach (var data in _data.ObjectsData)
            {
                if (data == null) { continue; }
                // Keeps only objects whose ownership matches the open pad and whose rubric matches
                // the selected index.
                if (data.IsBelongToPlayer == _isMyItemOpen && (int)data.Rubric == _rubricksIndex)
                {
                    list.Add(data);
                }
            }

            var isEmpty = list.IsNullOrEmpty();

            if (_emptyListWrapper)
            {
                _emptyListWrapper.SetActive(isEmpty);
            }


            var objs = list.ToArray();
            // Array.Sort orders the entries by ObjectData's own comparison.
            Array.Sort(objs);

            // Stored before SetCurrentScroll, because it and the coroutines it starts read these
            // fields.
            _dataArray = objs;
            _dataAddType = addItemImmediate;

            SetCurrentScroll();

            // For an empty list, any pending scroll switch is cancelled and the current scroll is
            // hidden, leaving the empty-list wrapper visible.
            if (isEmpty)
            {
                if (_currentScroll)
                {
                    StopAllCoroutines();
                    _currentScroll.SetActive(false);
                }

                return;
            }

            // A scroll that already holds data is not refilled; ResetData clears this flag.
            if (_currentScroll && _currentScroll.IsDataSet)
            {
                return;
            }

            // Only immediate mode pushes here; deferred mode was already handled by
            // SetCurrentScroll or its coroutine. In immediate mode a newly selected scroll gets
            // its data now, while its activation waits for the end of the frame.
            if (addItemImmediate && _currentScroll)
            {
                _currentScroll.SetData(objs, addItemImmediate);
            }
        }

        private void OnItemClick(ObjectData objectData)
        {
            _OnObjectClick.Invoke(objectData);
        }
        /// <summary>
        /// The flag keeps repeated SetContent calls from subscribing OnItemClick to each scroll
        /// more than once.
        /// </summary>
        private void InitializeScroll()
        {
            if (_isScrollInitialized)
            {
                return;
            }

            foreach (var scroll in _objetsScrolls)
            {
                if (!scroll) { continue; }

                scroll.LocalizationManager = LocalizationManager;
                scroll.SpriteManager = SpriteManager;
                scroll.ObjectWindowEntity = ObjectWindowEntity;
                scroll.OnObjectClick += OnItemClick;

            }

            _isScrollInitialized = true;
        }

        private void SetCurrentScroll()
        {
            if(_objetsScrolls.IsNullOrEmpty())
            {
                return;
            }

            var index = (_isMyItemOpen ? 5 : 0) + _rubricksIndex;

            // An index outside the array leaves _currentScroll as it was.
            if (!_objetsScrolls.IsIndexInRange(index))
            {
                return;
            }

            var oldScroll = _currentScroll;

            _currentScroll = _objetsScrolls[index];

            // If the scroll is the same as before, it is shown again right away and, in deferred
            // mode, filled immediately with the new list.
            if(oldScroll == _currentScroll)
            {
                if (_currentScroll)
                {
                    _currentScroll.SetActive(true);
                }
                if (!_dataAddType)
                {
                    _currentScroll.SetData(_dataArray, true);
                }
                return;
            }

            // Cancels any switch still in progress before starting the new one, so an older
            // coroutine cannot show or fill a scroll after this.
            StopAllCoroutines();
            StartCoroutine(WaitEndOfFrame(oldScroll, _currentScroll));
        }

        /// <summary>
        /// Shows the new scroll, waits for the next end of frame, and only then fills it in
        /// deferred mode. _dataAddType and _dataArray are read after the wait, so they reflect the
        /// latest SetTogglesContent call.
        /// </summary>
        private System.Collections.IEnumerator WaitEndOfFrame(Pirates.ObjectsWindow.ScrollComponent newScroll)
        {
            if (newScroll)
            {
                newScroll.SetActive(true);
            }

            yield return new WaitForEndOfFrame();

            if (!_dataAddType)
            {
                newScroll.SetData(_dataArray, _dataAddType);
            }
        }
        /// <summary>
        /// Hides the old scroll now and starts the inner coroutine at the end of this frame, so the
        /// new scroll appears then and gets its data at the end of the next frame.
        /// </summary>
        private System.Collections.IEnumerator WaitEndOfFrame(Pirates.ObjectsWindow.ScrollComponent oldScroll, Pirates.ObjectsWindow.ScrollComponent newScroll)
        {
            if (oldScroll)
            {
                oldScroll.SetActive(false);
            }

            yield return new WaitForEndOfFrame();
            StartCoroutine(WaitEndOfFrame(newScroll));
        }

        #region Toggles

        /// <summary>
        /// Acts only while my items are open: turning the shop toggle on switches to the shop pad
        /// and refilters in deferred mode.
        /// </summary>
        private void OnShopToggleClick(bool isOn)
        {
            if (!_isMyItemOpen) { return; }

            _isMyItemOpen = !isOn;
            SetTogglesContent(false);
        }

        /// <summary>
        /// Acts only while the shop is open; the toggle's value becomes the new pad flag.
        /// </summary>
        private void OnMyObjectsToggleClick(bool isOn)
        {
            if (_isMyItemOpen) { return; }

            _isMyItemOpen = isOn;
            SetTogglesContent(false);
        }

        private void OnChestToggleClick(bool isOn)
        {
            // isOn is ignored. When the old toggle goes off, its handler sees its own index
            // and returns, so only the newly selected toggle switches the rubric.
            if (_rubricksIndex == (int)Rubric.Chest) { return; }

            _rubricksIndex = (int)Rubric.Chest;
            SetTogglesContent(false);
        }

        /// <summary>
        /// Same guard as the chest handler: only a change to this rubric rebuilds the list.
        /// </summary>
        private void OnResourcesToggleClick(bool isOn)
        {
            if (_rubricksIndex == (int)Rubric.Resource) { return; }

            _rubricksIndex = (int)Rubric.Resource;
            SetTogglesContent(false);
        }

        private void OnBoostToggleClick(bool isOn)
        {
            if (_rubricksIndex == (int)Rubric.Boost) { return; }

            _rubricksIndex = (int)Rubric.Boost;
            SetTogglesContent(false);
        }

        private void OnArmyToggleClick(bool isOn)
        {
            if (_rubricksIndex == (int)Rubric.Army) { return; }

            _rubricksIndex = (int)Rubric.Army;
            SetTogglesContent(false);
        }

        private void OnOthersToggleClick(bool isOn)
        {
            if (_rubricksIndex == (int)Rubric.Other) { return; }

            _rubricksIndex = (int)Rubric.Other;
            SetTogglesContent(false);
        }
        #endregion
    }
}
