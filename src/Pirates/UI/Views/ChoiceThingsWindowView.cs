/*
 * Shows a list of selectable items through a DynamicList and acts as that list's IStore data
 * source. It also passes row clicks and button clicks on to subscribers as events. SetData stores
 * the model and writes the capacity label. The DynamicList then calls ChildCount and GetItem to
 * build rows from the model's Items. Each row's clicks go through OnClickHandler and
 * OnInfoClickHandler into the OnClick and OnInfoClick events. The craft and extend buttons are
 * wired in OnEnable and unwired in OnDisable, so their events fire only while the window is
 * enabled.
 */
using System;
using System.Collections.Generic;
using Pirates.UI.Entity;
using UnityEngine;
using UnityEngine.UI;
using Utilities.ExtensionsMethods;

namespace Pirates.UI.Views
{
    public class ChoiceThingsWindowView : LocalizedWindowView, IStore
    {
        /// <summary>
        /// Capacity label shown as current/maximum; for example, Capacity 3 and MaxCapacity 10 give
        /// "3/10".
        /// </summary>
        private const string kCapacityFormat = "{0}/{1}";

        [SerializeField] private Button _button;
        [SerializeField] private ButtonLabel _btnExtend;
        [SerializeField] private Text _buttonText;
        [SerializeField] private GameObject _warningContainer;
        [SerializeField] private Text _warningContainerText;
        [SerializeField] private Text _txtCapacity;
        
        [SerializeField] private GameObject[] _bottomContainers;

        [SerializeField] private DynamicList _dynamicList;
        private ChoiseThingsWindowModel _model;

        /// <summary>
        /// Each event below forwards add and remove to one of these listener fields, so the
        /// subscribers are held by the listener objects.
        /// </summary>
        private readonly OneListener<int, int> _onClick = new OneListener<int, int>();
        private readonly OneListener<int, int> _onInfoClick = new OneListener<int, int>();
        private readonly OneListener _onCraftClick = new OneListener();
        private readonly OneListener _onExtendClick = new OneListener();

        public event Action<int, int> OnClick
        {
            add { _onClick.Add(value); }
            remove { _onClick.Remove(value); }
        }

        public event Action<int, int> OnInfoClick
        {
            add { _onInfoClick.Add(value); }
            remove { _onInfoClick.Remove(value); }
        }

        public event Action OnCraftClick
        {
            add { _onCraftClick.Add(value); }
            remove { _onCraftClick.Remove(value); }
        }

        public event Action OnExtendClick
        {
            add { _onExtendClick.Add(value); }
            remove { _onExtendClick.Remove(value); }
        }

        /// <summary>
        /// Registers this view as the list's data source in Start, so the list cannot query
        /// ChildCount or GetItem before then. Unity's bool conversion skips this step when no list
        /// is assigned.
        /// </summary>
        private void Start()
        {
            if (_dynamicList)
            {
                _dynamicList.Storage = this;
            }
        }

        protected override void OnEnable()
        {
            if (_button != null)
            {
                _button.onClick.AddListener(OnCraftClickHandler);
            }
            if (_btnExtend != null)
            {
               _btnExtend.onClick.AddListener(OnExtendClickHandler);
            }
            base.OnEnable();
        }

        /// <summary>
        /// Mirrors OnEnable so that re-enabling the window does not attach the handlers twice. The
        /// extend button drops all of its listeners, including any that other code added.
        /// </summary>
        protected override void OnDisable()
        {
            if (_button != null)
            {
                _button.onClick.RemoveListener(OnCraftClickHandler);
            }
            if (_btnExtend != null)
            {
                _btnExtend.onClick.RemoveAllListeners();
            }
            base.OnDisable();
        }

        public string ButtonText
        {
            get { return _buttonText != null ? _buttonText.text : string.Empty; }
            set
            {
                if (_buttonText != null)
                {
                    _buttonText.text = value;
                }
            }
        }

        /// <summary>
        /// Write-only, and it requires _btnExtend to be assigned because the setter dereferences it
        /// directly.
        /// </summary>
        public string BtnExtendedText
        {
            set { _btnExtend.text = value; }
        }

        public bool ShowWarning
        {
            get
            {
                return _warningContainer != null && _warningContainer.activeSelf;
            }
            set
            {
                if (_warningContainer != null)
                {
                    _warningContainer.SetActive(value);
                }
            }
        }

        public string WarningText
        {
            get
            {
                return _warningContainerText != null ? _warningContainerText.text : string.Empty;
            }
            set
            {
                if (_warningContainerText != null)
                {
                    _warningContainerText.text = value;
                }
            }
        }
    
        /// <summary>
        /// A null model is ignored, and the previous model and label stay in place. Nothing here
        /// refreshes the list, so rows built earlier keep their data until the list calls GetItem
        /// again.
        /// </summary>
        public void SetData(ChoiseThingsWindowModel model)
        {
            if (model == null)
            {
                return;
            }
            _txtCapacity.text = string.Format(kCapacityFormat, model.Capacity, model.MaxCapacity);
            _model = model;
        }

        /// <summary>
        /// Empties the button caption and clears the dynamic list. _model is kept, so ChildCount
        /// still reports the previous item count afterwards.
        /// </summary>
        public void Dispose()
        {
            ButtonText = string.Empty;
            _dynamicList.ClearAll();
        }

        /// <summary>
        /// Collects localized fields from every child, including inactive ones because of the true
        /// argument, so hidden parts are localized as well.
        /// </summary>
        public override IEnumerable<ALocalizedField> LocalizedFields
        {
            get { return GetComponentsInChildren<ALocalizedField>(true); }
        }

        private void OnClickHandler(int id, int objectId)
        {
            _onClick.Invoke(id, objectId);
        }

        private void OnInfoClickHandler(int id, int objectId)
        {
            _onInfoClick.Invoke(id, objectId);
        }

        private void OnCraftClickHandler()
        {
            _onCraftClick.Invoke();
        }

        private void OnExtendClickHandler()
        {
            _onExtendClick.SafeInvoke();
        }

        /// <summary>
        /// Returns 0 when no model is set or when its Items is null or empty; otherwise returns the
        /// item count. The list uses this value as its row count.
        /// </summary>
        public int ChildCount()
        {
            return _model == null || _model.Items.IsNullOrEmpty() ? 0 : _model.Items.Count;
        }

        /// <summary>
        /// Builds one row on demand. It returns null when there is no list, no model or no items,
        /// or when row is outside Items. Otherwise it takes a pooled ChoiseThingItem, fills it from
        /// Items[row] and subscribes this view's handlers to its clicks. For example, a click on
        /// row 2 raises OnClick with that item's Id and ObjectId.
        /// </summary>
        public IDynamicScrollItem GetItem(int row)
        {
            if (!_dynamicList || _model == null || _model.Items.IsNullOrEmpty() || !_model.Items.IsIndexInRange(row))
            {
                return null;
            }
            
            var item = _dynamicList.GetPoolObject<ChoiseThingItem>();
            item.Row = row;
            item.SetData(_model.Items[row]);
            item.OnClick += OnClickHandler;
            item.OnInfoClick += OnInfoClickHandler;
            return item;
        }

        public void UpdateItem(int row, IDynamicScrollItem item)
        {
            
        }
    }
}
