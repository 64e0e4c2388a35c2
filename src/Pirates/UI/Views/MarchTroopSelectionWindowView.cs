/*
 * Window view for march troop selection. It keeps a pooled list of placeholder entries, a detail
 * panel for the selected unit, a count slider with plus and minus buttons, a create/edit button
 * and an overall capacity bar. Clicks and slider moves are forwarded as events (INFO,
 * CREATE_EDIT_SQUAD, SLIDER_CHANGE, SELECT, MINUS, PLUS) for the mediator to handle. The mediator
 * pushes text, counts, enabled flags and the current selection back through properties and
 * Select/Unselect. Entry TRIGGER events are relayed as SELECT, and the highlight itself changes
 * only when Select is called.
 */
using System.Collections.Generic;
using UI.Windows;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utilities;
using Common.Data;
using Slider = UnityEngine.UI.Slider;
using Text = UnityEngine.UI.Text;

namespace Pirates.UI.Views
{
	public class MarchTroopSelectionWindowView : BaseWindowView
	{
		[SerializeField]
		private Sprite 		_defaultIcon;
		[SerializeField]
		private Image 		_unitIcon;
		[SerializeField]
		private Button 		_unitInfo;
		[SerializeField]
		private Text 		_unitName;
		[SerializeField]
		private Text 		_unitCount;
		[SerializeField]
		private Text 		_unitsRemainingTitle;
		[SerializeField]
		private Text 		_unitsRemainingValue;
		[SerializeField]
		private ButtonCounter 	_minus;
		[SerializeField]
		private ShaderSwitcher 	_minusShaderSwitcher;
		[SerializeField]
		private ButtonCounter 	_plus;
		[SerializeField]
		private ShaderSwitcher	_plusShaderSwitcher;
		[SerializeField]
		private Slider 		_slider;
		[SerializeField]
		private ShaderSwitcher	_sliderShaderSwitcher;
		[SerializeField]
		private ButtonLabel 	_createSquadButton;
		[SerializeField]
		private ShaderSwitcher	_createSquadShaderSwitcher;
		[SerializeField]
		private Text 		_allUnitsTitle;
		[SerializeField]
		private Text 		_allUnitsValue;
		[SerializeField]
		private Slider 		_allUnitProgress;
		[SerializeField]
		private GameObject 	_scrollContainer;
		[SerializeField]
		private GameObject 	_placeholderPrefab;

		/// <summary>
		/// Set while SetSlider writes the slider, so the value it sets is not reported back as a
		/// user change.
		/// </summary>
		private bool _stopSliderEvent;
		/// <summary>
		/// Pools placeholder instances under the inactive "Pool" child made in Awake.
		/// </summary>
		private PrefabPoolFactory _factory;
		/// <summary>
		/// The highlighted entry, or null; HasSelected, Selected and SelectedCount all read it.
		/// </summary>
		private MarchTroolSelectionPlaceholderView 	_selected;
		private readonly OneListener 			_infoListener 			= new OneListener();
		private readonly OneListener 			_createEditSquadListener = new OneListener();
		private readonly OneListener<float> 	_sliderChangeListener 	= new OneListener<float>();
		private readonly OneListener<int, int>	_selectListener = new OneListener<int, int>();
		private readonly OneListener<int> 		_minusListener = new OneListener<int>();
		private readonly OneListener<int> 		_plusListener = new OneListener<int>();

		private readonly List<MarchTroolSelectionPlaceholderView> _views = new List<MarchTroolSelectionPlaceholderView>();

		public event System.Action INFO
		{
			add { _infoListener.Add(value); }
			remove { _infoListener.Remove(value); }
		}
		public event System.Action CREATE_EDIT_SQUAD
		{
			add { _createEditSquadListener.Add(value); }
			remove { _createEditSquadListener.Remove(value); }
		}
		public event System.Action<float> SLIDER_CHANGE
		{
			add { _sliderChangeListener.Add(value); }
			remove { _sliderChangeListener.Remove(value); }
		}
		public event System.Action<int, int> SELECT
		{
			add { _selectListener.Add(value); }
			remove { _selectListener.Remove(value); }
		}
		public event System.Action<int> MINUS
		{
			add { _minusListener.Add(value); }
			remove { _minusListener.Remove(value); }
		}
		public event System.Action<int> PLUS
		{
			add { _plusListener.Add(value); }
			remove { _plusListener.Remove(value); }
		}

		public string UnitName { get { return _unitName.text; } set { _unitName.text = value; } }
		public string UnitCount { get { return _unitCount.text; } set { _unitCount.text = value; } }
		public Sprite UnitIcon { get { return _unitIcon.sprite; } set { _unitIcon.sprite = value; } }

		public string RemainingTitle { get { return _unitsRemainingTitle.text; } set { _unitsRemainingTitle.text = value; } }
		public string RemainingValue { get { return _unitsRemainingValue.text; } set { _unitsRemainingValue.text = value; } }

		public string ButtonCreate { get { return _createSquadButton.text; } set { _createSquadButton.text = value; } }

		public string AllUnitTitle { get { return _allUnitsTitle.text; } set { _allUnitsTitle.text = value; } }
		public string AllUnitsCount { get { return _allUnitsValue.text; } set { _allUnitsValue.text = value; } }
		public float AllUnitProgress { get { return _allUnitProgress.value; } set { _allUnitProgress.value = value; } }

		public bool HasSelected { get { return _selected != null; } }
		public IUnitIdLevel Selected { get { return _selected; } }
		public int SelectedCount { get { return _selected == null ? 0 : _selected.Count; } }

		/// <summary>
		/// Each flag is the inverse of its shader switcher's IsDisable. Slider also sets the
		/// slider's interactable state, so a disabled slider cannot be dragged.
		/// </summary>
		public bool ButtonCreateEnabled { get { return !_createSquadShaderSwitcher.IsDisable; } set { _createSquadShaderSwitcher.IsDisable = !value; } }
		public bool Minus { get { return !_minusShaderSwitcher.IsDisable; } set { _minusShaderSwitcher.IsDisable = !value; } }
		public bool Plus { get { return !_plusShaderSwitcher.IsDisable; } set { _plusShaderSwitcher.IsDisable = !value; } }
		public bool Slider { get { return !_sliderShaderSwitcher.IsDisable; } set { _sliderShaderSwitcher.IsDisable = !value; _slider.interactable = value; } }


		private void Awake()
		{
			// The pool object is inactive, so instances parked in it stay hidden until moved into
			// the scroll container.
			var pool = new GameObject("Pool");
			pool.SetActive(false);
			gameObject.AddChild(pool);
			_factory = new PrefabPoolFactory(pool);
		}

		public void UpdateUnits(MarchTroopSelectionSlot[] slots)
		{
			// Previous entries are disposed and returned to the pool before the new set is built.
			Clear();
			foreach (var slot in slots)
			{
				var view = _factory.Instantiate<MarchTroolSelectionPlaceholderView>(_placeholderPrefab);
				view.SetContent(slot);
				view.TRIGGER += ViewOnTrigger;
				_views.Add(view);
				AddToContainer(view.gameObject);
			}
		}
		/// <summary>
		/// Highlights only the first entry matching both id and level, unhighlights the old one and
		/// refreshes the detail panel. It does nothing when no entry matches or the match is
		/// already selected.
		/// </summary>
		public void Select(int unitId, int unitLevel)
		{
			foreach (var view in _views)
			{
				if (view.UnitId != unitId) continue;
				if (view.UnitLevel != unitLevel) continue;
				if (_selected == view) continue;

				if (_selected != null)
					_selected.Selected = false;
				_selected = view;
				_selected.Selected = true;
				UpdateBySelected();
				return;
			}
		}

		private void UpdateBySelected()
		{
			// Unity's object-to-bool check also treats a destroyed entry as not selected.
			if (_selected)
				Select();
			else
				Unselect();
		}
		private void Select()
		{
			_unitIcon.sprite 		= _selected.Icon;
			_unitCount.text 		= "x" + _selected.Count;
			_unitsRemainingTitle.enabled = 
			_unitsRemainingValue.enabled = true;
			_unitName.enabled 		= true;
		}
		/// <summary>
		/// Resets the panel to the default icon with empty texts, disables plus, minus and slider,
		/// and forgets the selection.
		/// </summary>
		public void Unselect()
		{
			SetDefaultIcon();
			_unitCount.text 		= string.Empty;
			_unitName.text = string.Empty;
			_unitsRemainingTitle.enabled = 
			_unitsRemainingValue.enabled = false;
			_unitName.enabled = false;

			Minus = false;
			Plus = false;
			Slider = false;
			_selected 				= null;
		}

		private void ViewOnTrigger(int unitId, int unitLevel)
		{
			_selectListener.Invoke(unitId, unitLevel);
		}

		public void Clear()
		{
			foreach (var view in _views)
			{
				// Dispose removes each entry's TRIGGER subscribers, so pooled entries stop calling
				// ViewOnTrigger.
				view.Dispose();
				_factory.Release(view.gameObject);
			}
			_views.Clear();
		}
		public void SetDefaultIcon()
		{
			_unitIcon.sprite = _defaultIcon;
		}
		/// <summary>
		/// The slider range is 0..total. The value is written with events suppressed, so the
		/// mediator's own updates do not loop back to it.
		/// </summary>
		public void SetSlider(int current, int total, int max)
		{
			_slider.minValue	= 0;
			_slider.maxValue 	= total;
			_stopSliderEvent = true;
			_slider.value 		= current;
			_stopSliderEvent = false;
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			UIUtils.AddValueChangeListener(_slider, OnSliderChange);
			UIUtils.AddClickListener(_createSquadButton, _createEditSquadListener);
			UIUtils.AddClickListener(_unitInfo, 	_infoListener);
			UIUtils.AddClickListener(_minus, 		OnMinusHandler);
			UIUtils.AddClickListener(_plus, 		OnPlusHandler);
		}
		protected override void OnDisable()
		{
			base.OnDisable();
			UIUtils.RemoveValueChangeListener(_slider, OnSliderChange);
			UIUtils.RemoveClickListener(_createSquadButton, _createEditSquadListener);
			UIUtils.RemoveClickListener(_unitInfo, 	_infoListener);
			UIUtils.RemoveClickListener(_minus, 	OnMinusHandler);
			UIUtils.RemoveClickListener(_plus, 		OnPlusHandler);
			// Disabling the window also clears the selection and the detail panel.
			Unselect();
		}
		protected override void OnDestroy()
		{
			base.OnDestroy();
			_infoListener.RemoveAll();
			_sliderChangeListener.RemoveAll();
			_createEditSquadListener.RemoveAll();
			_selectListener.RemoveAll();
			_factory.Collect();
		}

		private void OnMinusHandler()
		{
			// Each plus or minus click asks for a step of exactly one unit.
			_minusListener.Invoke(1);
		}
		private void OnPlusHandler()
		{
			_plusListener.Invoke(1);
		}
		private void OnSliderChange(float value)
		{
			if (_stopSliderEvent == false)
				_sliderChangeListener.Invoke(value);
		}


		private void AddToContainer(GameObject go)
		{
			_scrollContainer.AddChild(go);
		}
	}

	/// <summary>
	/// Row model for one unit choice, with id, level and count copied from an ItemLevelCount. The
	/// mediator assigns Icon after construction.
	/// </summary>
	public class MarchTroopSelectionSlot
	{
		public AsyncSprite 	Icon;
		public int 			UnitId;
		public int 			UnitCount;
		public int 			UnitLevel;
		public int 			LastCount;

		public MarchTroopSelectionSlot() {}
		public MarchTroopSelectionSlot(ItemLevelCount item)
		{
			UnitId 		= item.id;
			UnitCount 	= item.count;
			UnitLevel 	= item.level;
		}
	}
}
