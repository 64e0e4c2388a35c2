/*
 * Controls one unit row in the treatment list: icon, name, a count slider with add and remove
 * counters, and texts for the maximum and selected counts. Show and Hide move the row between the
 * layout container and a pool object, both set by the owning container. Slider changes reach
 * SLIDER_CHANGE as integers, filtered so that values set from code are not reported back.
 */
using System;
using Pirates.Utilities;
using UI.Windows;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views{
	public class TreatPBView : MonoBehaviour{
		[SerializeField]
		private ImageOverride _unitIcon;

		[SerializeField]
		private Button _crossRemoveButton;

		[SerializeField]
		private Text _unitName;

		[SerializeField]
		private GameObject _sliderContainer;

	    [SerializeField]
	    private ShaderSwitcher _sliderShaderSwitcher;

        [SerializeField]
	    private ShaderSwitcher _buttonAddShaderSwitcher;

        [SerializeField]
	    private ShaderSwitcher _buttonRemoveShaderSwitcher;

        [SerializeField]
		private ButtonCounter _addButton;

		[SerializeField]
		private ButtonCounter _removeButton;
		
		[SerializeField]
		private Slider _countSlider;

		[SerializeField]
		private Text _maxTroopsCountText;

		[SerializeField]
		private Text _maxTroopsCount;

		[SerializeField]
		private Text _selectTroopsCount;
		/// <summary>
		/// Set by SetMaxSliderValue so the next slider callback is forwarded even if its integer
		/// value equals the cached one.
		/// </summary>
		private bool _sliderChangeMaxValue;

	    /// <summary>
	    /// Holds the last value reported or set from code; OnSliderChange compares the slider
	    /// against it to drop repeats.
	    /// </summary>
	    private int _sliderValue;
		private GameObject _poolContainer;
		private VerticalLayoutGroup _container;
		private readonly OneListener<int> _onSliderChange = new OneListener<int>();
		public event Action<int> SLIDER_CHANGE {
			add {
				_onSliderChange.Add(value);
			}
			remove {
				_onSliderChange.Remove(value);
			}
		}

		public ButtonCounter AddButton {
			get {
				return _addButton;
			}
		}

		public ButtonCounter RemoveButton {
			get {
				return _removeButton;
			}
		}

		public Slider CountSlider {
			get {
				return _countSlider;
			}
		}

		public Button CrossRemoveButton {
			get {
				return _crossRemoveButton;
			}
		}

		public ShaderSwitcher SliderShaderSwitcher
		{
		    get { return _sliderShaderSwitcher; }
		}

	    public ShaderSwitcher AddButtonShaderSwitcher
	    {
            get { return _buttonAddShaderSwitcher; }
	    }

	    public ShaderSwitcher RemoveButtonShaderSwitcher
	    {
            get { return _buttonRemoveShaderSwitcher; }
	    }

        /// <summary>
        /// SetContainer must have been called first. Parenting with worldPositionStays false and
        /// resetting the scale keep the row sized by the layout rather than by its former parent.
        /// </summary>
        public void Show() {
			transform.SetParent(this._container.transform, false);
			transform.localScale = Vector3.one;
		}

		public void Hide() {
			transform.SetParent(this._poolContainer.transform, false);
		}
		
		public void Initialize() {
			_countSlider.onValueChanged.AddListener(this.OnSliderChange);
		}

		/// <summary>
		/// The argument is ignored and the slider is read directly, and the float is truncated, so
		/// 3.7 reports 3. With a cached 3 and the slider moved to 4, the cache becomes 4 and 4 is
		/// raised.
		/// </summary>
		public void OnSliderChange(float value) {
			if (_sliderValue != _countSlider.value || _sliderChangeMaxValue) {
				_sliderChangeMaxValue = false;
				_sliderValue = (int)(_countSlider.value);
				_onSliderChange.Invoke(_sliderValue);
			}
		}

		public void SetMaxSliderValue(int value) {
			_sliderChangeMaxValue = true;
			_countSlider.maxValue = value;
		}
		
		/// <summary>
		/// Caching the value before assigning it means the resulting callback sees no change, so a
		/// set from code does not raise SLIDER_CHANGE.
		/// </summary>
		public void SetSliderValue(int value) {
			_sliderChangeMaxValue = false;
			_sliderValue = value;
			_countSlider.value = value;
		}

		public void SetMaxCountValue(int value) {
			_maxTroopsCount.text = PriceFormat.FormatWhite(value);
		}

		public void SetMaxCountText(string text) {
			_maxTroopsCountText.text = text;
		}

		public void SetIcon(AsyncSprite icon) {
			AsyncImageUtils.SetSprite(_unitIcon, icon);
		}

		public void SetUnitName(string unitName) {
			_unitName.text = unitName;
		}

		public void SetSelectUnitCount(int value) {
			_selectTroopsCount.text = PriceFormat.FormatWhite(value);
		}

		public void SetPoolContainer(GameObject container) {
			this._poolContainer = container;
		}

		public void SetContainer(VerticalLayoutGroup container) {
			this._container = container;
		}
	}
}
