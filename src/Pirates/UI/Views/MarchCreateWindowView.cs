/*
 * Shows the march composer: a hero section in available and unavailable variants, summary texts,
 * fill and send buttons, and a scrolling list of pooled unit rows. Each MarchCreatePlaceholderView
 * row's float events are truncated to int and raised again as this window's ADD, REMOVE and EDIT,
 * so the mediator subscribes only here. Rows come from a PrefabPoolFactory built in Awake and go
 * back to it on removal or Clear. The setter behind HeroSelected keeps its toggle write from
 * echoing as user input; HeroAvailable does not.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace Pirates.UI.Views
{
    public class MarchCreateWindowView : BaseWindowView
    {
        [SerializeField][Header("HERO AVAILABLE")]
        private ImageOverride _heroIcon;

        [SerializeField]
        private Text _heroName;

        [SerializeField]
        private Text _heroDescription;

        [SerializeField]
        private Text _heroToggleLabel;

        [SerializeField]
        private Toggle _heroToggle;

        [SerializeField]
        private GameObject _heroAvailableContainer;

        [SerializeField][Header("HERO NOT AVAILABLE")]
        private ImageOverride _heroNotAvailableIcon;

        [SerializeField]
        private Text _heroNotAvailableName;

        [SerializeField]
        private Text _heroNotAvailableTitle;

        [SerializeField]
        private Text _heroNotAvailabeDescription;

        [SerializeField]
        private GameObject _heroNotAvailableContainer;

        [SerializeField][Header("UNITS")]
        private Text _unitsTitle;

        [SerializeField]
        private Text _unitsCount;

        [SerializeField][Header("CAPACITY")]
        private Text _capacityTitle;

        [SerializeField]
        private Text _capacity;

        [SerializeField][Header("MARCH TIME")]
        private Text _durationTitle;

        [SerializeField][Header("BUTTONS")]
        private ButtonLabel _fillAllCellButton;

        [SerializeField]
        private ShaderSwitcher _fillAllCellShaderSwitcher;

        [SerializeField]
        private ButtonLabel _sendButton;

        [SerializeField]
        private ShaderSwitcher _sendShaderSwitcher;

        [SerializeField][Header("NO UNITS")]
        private Text _noUnitsTitle;

        [SerializeField]
        private GameObject _noUnitsContainer;

        [SerializeField][Header("CONTAINER")]
        private GameObject _scrollContainer;

        [Header("ITEM PREFAB")][SerializeField]
        private GameObject _placeholderPrefab;

        [SerializeField][Header("COLORS")]
        private Color _normalTextColor;

        [SerializeField]
        private Color _redTextColor;

        private readonly OneListener<bool> _heroToggleListener = new OneListener<bool>();

        private readonly OneListener _sendListener = new OneListener();

        private readonly OneListener _autoListener = new OneListener();

        private readonly OneListener<int> _infoListener = new OneListener<int>();

        private readonly OneListener<int, int> _addListener = new OneListener<int, int>();

        private readonly OneListener<int, int> _removeListener = new OneListener<int, int>();

        private readonly OneListener<int, int> _editListener = new OneListener<int, int>();

        /// <summary>
        /// Live rows in creation order. Lookups go by SlotId, not by list position, since removals
        /// shift positions.
        /// </summary>
        private readonly List<MarchCreatePlaceholderView> _views = new List<MarchCreatePlaceholderView>();

        /// <summary>
        /// Set only while HeroSelected writes the toggle, so OnHeroToggleHandler drops that change.
        /// </summary>
        private bool _heroToggleStopPropagation;

        /// <summary>
        /// Created in Awake, used for every row, and collected in OnDestroy.
        /// </summary>
        private PrefabPoolFactory _factory;

        public event Action<bool> HERO_TOGGLE
        {
            add
            {
                _heroToggleListener.Add(value);
            }
            remove
            {
                _heroToggleListener.Remove(value);
            }
        }

        public event Action SEND
        {
            add
            {
                _sendListener.Add(value);
            }
            remove
            {
                _sendListener.Remove(value);
            }
        }

        public event Action AUTO
        {
            add
            {
                _autoListener.Add(value);
            }
            remove
            {
                _autoListener.Remove(value);
            }
        }

        public event Action<int> INFO
        {
            add
            {
                _infoListener.Add(value);
            }
            remove
            {
                _infoListener.Remove(value);
            }
        }

        public event Action<int, int> ADD
        {
            add
            {
                _addListener.Add(value);
            }
            remove
            {
                _addListener.Remove(value);
            }
        }

        public event Action<int, int> REMOVE
        {
            add
            {
                _removeListener.Add(value);
            }
            remove
            {
                _removeListener.Remove(value);
            }
        }

        public event Action<int, int> EDIT
        {
            add
            {
                _editListener.Add(value);
            }
            remove
            {
                _editListener.Remove(value);
            }
        }

        public bool HeroSelected
        {
            get
            {
                return _heroToggle.isOn;
            }
            set
            {
                _heroToggleStopPropagation = true;
                _heroToggle.isOn = value;
                _heroToggleStopPropagation = false;
            }
        }

        /// <summary>
        /// Writes both hero variants so that the container shown after a HeroAvailable switch
        /// already has the text; the icon and description setters below do the same.
        /// </summary>
        public string HeroName
        {
            get
            {
                return _heroName.text;
            }
            set
            {
                _heroName.text = value;
				_heroNotAvailableName.text = value;
            }
        }

        public AsyncSprite HeroIcon
        {
            set
            {
                _heroIcon.SetSprite(value);
				_heroNotAvailableIcon.SetSprite(value);
            }
        }

        public string HeroDescription
        {
            get
            {
                return _heroDescription.text;
            }
            set
            {
                _heroDescription.text = value;
				_heroNotAvailabeDescription.text = value;
            }
        }

		public string HeroNotAvailableTitle
		{
			get { return _heroNotAvailableTitle.text; }
			set { _heroNotAvailableTitle.text = value; }
		}

        public string HeroToggleLabel
        {
            get
            {
                return _heroToggleLabel.text;
            }
            set
            {
                _heroToggleLabel.text = value;
            }
        }

        public string UnitsTitle
        {
            get
            {
                return _unitsTitle.text;
            }
            set
            {
                _unitsTitle.text = value;
            }
        }

        public string UnitsCount
        {
            get
            {
                return _unitsCount.text;
            }
            set
            {
                _unitsCount.text = value;
            }
        }

        public string DurationTitle
        {
            get
            {
                return _durationTitle.text;
            }
            set
            {
                _durationTitle.text = value;
            }
        }

        public string FillAllCellsButton
        {
            get
            {
                return _fillAllCellButton.text;
            }
            set
            {
                _fillAllCellButton.text = value;
            }
        }

        public string SendButton
        {
            get
            {
                return _sendButton.text;
            }
            set
            {
                _sendButton.text = value;
            }
        }

        public string NoUnitsTitle
        {
            get
            {
                return _noUnitsTitle.text;
            }
            set
            {
                _noUnitsTitle.text = value;
            }
        }

        public string CapacityTitle
        {
            get
            {
                return _capacityTitle.text;
            }
            set
            {
                _capacityTitle.text = value;
            }
        }

        public string Capacity
        {
            get
            {
                return _capacity.text;
            }
            set
            {
                _capacity.text = value;
            }
        }

		internal ButtonLabel FillAllCellButtonComponent
		{
			get { return _fillAllCellButton; }
		}

		internal ButtonLabel SendButtonComponent
		{
			get { return _sendButton; }
		}

		/// <summary>
		/// Writes isOn directly, with no propagation guard, so this setter can raise HERO_TOGGLE
		/// when it switches the toggle off. It never switches it on: the hero's selection
		/// (HeroSelected) does, so a hero the player left out stays out.
		/// </summary>
		public bool HeroAvailable
		{
			get { return _heroAvailableContainer.activeSelf; }
			set
			{
				_heroAvailableContainer.SetActive(value);
				_heroNotAvailableContainer.SetActive(!value);

				_heroToggle.isOn = value && _heroToggle.isOn;
				// Disabling the Toggle component also stops user interaction with it while the
				// hero is unavailable.
				_heroToggle.enabled = value;
			}
		}

        public void ButtonFillActive(bool value)
        {
			_fillAllCellShaderSwitcher.IsDisable = !value;
        }

		public void ButtonSendActive(bool value)
		{
			_sendShaderSwitcher.IsDisable = !value;
		}

		/// <summary>
		/// The argument means units exist: true hides the no-units container and false shows it.
		/// </summary>
		public void NoUnits(bool value)
		{
			_noUnitsContainer.SetActive(!value);
		}

        /// <summary>
        /// true paints the capacity text red, false restores the normal color.
        /// </summary>
        public void SetMaxCellCount(bool value)
        {
            _capacity.color = value ? _redTextColor : _normalTextColor;
        }

        /// <summary>
        /// Passing false keeps the prefab's local layout instead of preserving its world position.
        /// </summary>
        public void AddToScrollContainer(GameObject go)
        {
			go.transform.SetParent(_scrollContainer.transform, false);
        }

        private void OnHeroToggleHandler(bool toggle)
        {
            if (_heroToggleStopPropagation)
            {
                return;
            }

            _heroToggleListener.Invoke(toggle);
        }

        /// <summary>
        /// Creates the pool root as an inactive child of this window and hands it to
        /// PrefabPoolFactory; anything under an inactive parent is inactive in the hierarchy.
        /// </summary>
        private void Awake()
        {
			var pool = new GameObject("Pool");
			pool.SetActive(false);
			gameObject.AddChild(pool);
			_factory = new PrefabPoolFactory(pool);
        }

        /// <summary>
        /// The fill and send buttons invoke the AUTO and SEND listeners directly on click, with no
        /// handler in between.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();

            _heroToggle.onValueChanged.AddListener(OnHeroToggleHandler);
			UIUtils.AddClickListener(_fillAllCellButton, _autoListener);
            UIUtils.AddClickListener(_sendButton, _sendListener);
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            _heroToggle.onValueChanged.RemoveListener(OnHeroToggleHandler);
			UIUtils.RemoveClickListener(_fillAllCellButton, _autoListener);
			UIUtils.RemoveClickListener(_sendButton, _sendListener);
        }

        /// <summary>
        /// Clears the subscribers of all seven events, then collects the pool.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            _heroToggleListener.RemoveAll();
			_autoListener.RemoveAll();
            _sendListener.RemoveAll();
            _infoListener.RemoveAll();
            _addListener.RemoveAll();
            _removeListener.RemoveAll();
            _editListener.RemoveAll();

            _factory.Collect();
        }

        /// <summary>
        /// First throws if no row has this SlotId, so the slot must already have a row.
        /// </summary>
        public void UpdateSlotCount(int slotIndex, int count, int total)
        {
            var view = _views.First(v => v.SlotId == slotIndex);
            view.MaxValue = total.ToString();
            // The slider maximum follows the total available units, so a drag cannot go past what
            // the player owns. It is set before the count, which the slider clamps to its maximum.
            view.MaxSliderValue = total;
            view.Count = count;

        }

        /// <summary>
        /// The slider maximum is set before Count, as in UpdateSlotCount, so the count is not
        /// clamped by the row's previous maximum. The row's events are forwarded, and the row is
        /// tracked in _views and moved into the scroll list.
        /// </summary>
        public void AddSlot(MarchSlotEntity slot)
        {
            MarchCreatePlaceholderView view = _factory.Instantiate<MarchCreatePlaceholderView>(_placeholderPrefab);
            view.SlotId = slot.slotIndex;
            view.Title = slot.unitName;
            view.Icon = slot.unitIcon;
            view.MaxSliderValue = slot.unitTotalCount;
            view.Count = slot.unitCount;
            view.MaxValue = slot.maxValue;
            view.ADD += ViewOnAdd;
            view.REMOVE += ViewOnRemove;
            view.EDIT += ViewOnEdit;
            view.INFO += ViewOnInfo;
            _views.Add(view);

            AddToScrollContainer(view.gameObject);
        }

        private void ViewOnInfo(int index)
        {
            _infoListener.Invoke(index);
        }

        /// <summary>
        /// Truncates toward zero before the mediator stores the count; 7.9 becomes 7.
        /// </summary>
        private void ViewOnEdit(int index, float value)
        {
            _editListener.Invoke(index, (int)value);
        }

        private void ViewOnRemove(int index, float value)
        {
            _removeListener.Invoke(index, (int)value);
        }

        private void ViewOnAdd(int index, float value)
        {
            _addListener.Invoke(index, (int)value);
        }

        /// <summary>
        /// An unknown slot index is ignored. The row's listeners are cleared before it goes back to
        /// the pool.
        /// </summary>
        public void RemoveSlot(int slotIndex)
        {
            int index = _views.FindIndex(s => s.SlotId == slotIndex);

            if (index != -1)
            {
                _views[index].Dispose();
                
                _factory.Release(_views[index].gameObject);

                _views.RemoveAt(index);
            }
        }

        /// <summary>
        /// Rebuilds the list in the given order; every existing row is pooled first, so repeated
        /// calls do not duplicate rows.
        /// </summary>
        public void UpdateSlots(MarchSlotEntity[] slots)
        {
            Clear();

            foreach (var slot in slots)
            {
                AddSlot(slot);
            }
        }

        public void Clear()
        {
            foreach (var view in _views)
            {
                view.Dispose();

                _factory.Release(view.gameObject);
            }

            _views.Clear();
        }
    }
}
