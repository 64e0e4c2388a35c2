/*
 * Unity view for the clan emblem editor. It holds the serialized UI references, turns toggle and
 * button clicks into its own events, and exposes the emblem images for the mediator to repaint.
 * Each event is backed by a OneListener. Awake hooks Unity's onValueChanged and onClick callbacks
 * to those listeners, and toggle callbacks are passed on only when a toggle turns on. SetContent
 * fills the texts and switches between the create and buy/apply panels. SetColorActive and
 * SetColorActiveAndToggle repaint and check the color swatches, and OnDisable turns the part
 * toggles back to background.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Pirates.UI.Views;
using System;
using Pirates.UI.Windows.Elements;

/* Generated code */
namespace Pirates.UI.Windows
{
	public class ClanCreateGerbWindowView : BaseWindowView
	{
		[SerializeField]
		private Text _backgroudText;
		[SerializeField]
		private Text _rodText;
		[SerializeField]
		private Text _symbolText;
		[SerializeField]
		private Image _backgroundImage;
		[SerializeField]
		private Image _rodBackgroundmage;
		[SerializeField]
		private Image _rodIconImage;
		[SerializeField]
		private Image _symbolImage;
		[SerializeField]
		private Toggle _backgroundToggle;
		[SerializeField]
		private Toggle _rodToggle;
		[SerializeField]
		private Toggle _symbolToggle;
		/// <summary>
		/// These are the color swatches. A swatch's list index is the value sent with COLOR, and
		/// its child Image's color is what gets painted and compared.
		/// </summary>
		[SerializeField]
		private List<Toggle> _colors;
		[SerializeField]
		private ShaderSwitcher _colorSwitcher;

		[SerializeField]
		private Button _leftButton;
		[SerializeField]
		private Button _rightButton;

		[SerializeField]
		private GerbView _gerbView;

		[SerializeField]
		private Text _saveText;
		[SerializeField]
		private Button _saveButton;

		[SerializeField]
		private GameObject _createContainer;
		[SerializeField]
		private GameObject _buyContainer;
		[SerializeField]
		private ImageOverride _icon;
		[SerializeField]
		private Text _description;
		[SerializeField]
		private Text _haveText;
		[SerializeField]
		private Text _haveCountText;
		[SerializeField]
		private GameObject _buyAndUseContainer;
		[SerializeField]
		private Text _buyText;
		[SerializeField]
		private Button _buyButton;
		[SerializeField]
		private Text _priceText;
		[SerializeField]
		private GameObject _applyContainer;
		[SerializeField]
		private Text _applyText;
		[SerializeField]
		private Button _applyButton;
		[SerializeField]
		private Text _finalViewText;
		[SerializeField]
		private ShaderSwitcher _applyButtonSwitcher;
		[SerializeField]
		private ShaderSwitcher _buyButtonSwitcher;

		/// <summary>
		/// Backing listeners for the public events below. The add and remove accessors only forward
		/// to them.
		/// </summary>
		private OneListener _backgroundListener = new OneListener();
		private OneListener _rodListener = new OneListener();
		private OneListener _iconListener = new OneListener();
		private OneListener<int> _colorListener = new OneListener<int>();
		private OneListener _leftListener = new OneListener();
		private OneListener _rightListener = new OneListener();
		private OneListener _saveListener = new OneListener();
		private OneListener _applyListener = new OneListener();
		private OneListener _buyListener = new OneListener();

		public event Action BACKGROUND
		{
			add {
				_backgroundListener.Add(value);
			}
			remove {
				_backgroundListener.Remove(value);
			}
		}

		public event Action ROD
		{
			add {
				_rodListener.Add(value);
			}
			remove {
				_rodListener.Remove(value);
			}
		}

		public event Action ICON
		{
			add {
				_iconListener.Add(value);
			}
			remove {
				_iconListener.Remove(value);
			}
		}

		public event Action<int> COLOR
		{
			add {
				_colorListener.Add(value);
			}
			remove {
				_colorListener.Remove(value);
			}
		}

		public event Action LEFT
		{
			add {
				_leftListener.Add(value);
			}
			remove {
				_leftListener.Remove(value);
			}
		}

		public event Action RIGHT
		{
			add {
				_rightListener.Add(value);
			}
			remove {
				_rightListener.Remove(value);
			}
		}

		public event Action SAVE
		{
			add {
				_saveListener.Add(value);
			}
			remove {
				_saveListener.Remove(value);
			}
		}

		public event Action APPLY
		{
			add {
				_applyListener.Add(value);
			}
			remove {
				_applyListener.Remove(value);
			}
		}

		public event Action BUY
		{
			add {
				_buyListener.Add(value);
			}
			remove {
				_buyListener.Remove(value);
			}
		}

		/// <summary>
		/// Unassigned toggles and buttons are skipped. The _colors list itself must be assigned,
		/// though null entries in it are skipped.
		/// </summary>
		private void Awake()
		{
			if (_backgroundToggle) {
				_backgroundToggle.onValueChanged.AddListener(BackgroundHandler);
			}
			if (_rodToggle) {
				_rodToggle.onValueChanged.AddListener(RodHandler);
			}
			if (_symbolToggle) {
				_symbolToggle.onValueChanged.AddListener(SymbolHandler);
			}
			for (int i = 0; i < _colors.Count; i++) {
				var currentToggle = _colors[i];
				if (currentToggle == null) {
					continue;
				}
				currentToggle.onValueChanged.AddListener(ColorHandler);
			}

			if (_leftButton) {
				_leftButton.onClick.AddListener(_leftListener.Invoke);
			}

			if (_rightButton) {
				_rightButton.onClick.AddListener(_rightListener.Invoke);
			}

			if (_saveButton) {
				_saveButton.onClick.AddListener(_saveListener.Invoke);
			}

			if (_applyButton) {
				_applyButton.onClick.AddListener(_applyListener.Invoke);
			}

			if (_buyButton) {
				_buyButton.onClick.AddListener(_buyListener.Invoke);
			}
		}

		/// <summary>
		/// Runs on every swatch change but acts only when a swatch turns on. It then reports the
		/// first swatch in list order that is on, so if several are on the lowest index wins.
		/// Turning a swatch off sends nothing.
		/// </summary>
		private void ColorHandler(bool value)
		{
			if (value) {
				for (int i = 0; i < _colors.Count; i++) {
					var currentToggle = _colors[i];
					if (currentToggle == null) {
						continue;
					}
					if (currentToggle.isOn) {
						_colorListener.Invoke(i);
						return;
						
					}
				}
			}
		}

		/// <summary>
		/// Part toggles, like the swatches, report only when they switch on, so turning a part off
		/// raises no event.
		/// </summary>
		private void SymbolHandler(bool value)
		{
			if (value) {
				_iconListener.Invoke();
			}
		}

		private void RodHandler(bool value)
		{
			if (value) {
				_rodListener.Invoke();
			}
		}

		private void BackgroundHandler(bool value)
		{
			if (value) {
				_backgroundListener.Invoke();
			}
		}

		/// <summary>
		/// The four part texts are written without null checks, so those references must be set.
		/// The other references are optional.
		/// </summary>
		public void SetContent(ClanCreateGerbEntity entity)
		{
			_backgroudText.text = entity.BackgroundText;
			_rodText.text = entity.RodText;
			_symbolText.text = entity.SymbolText;
			_saveText.text = entity.SaveText;

			// The create and buy panels are mutually exclusive on IsEdit. Inside the buy panel,
			// Buy-and-use and Apply are exclusive on HasObjectForEdit.
			if (_createContainer) {
				_createContainer.SetActive(!entity.IsEdit);
			}

			if (_buyContainer) {
				_buyContainer.SetActive(entity.IsEdit);
			}

			if (_icon) {
				_icon.SetSprite(entity.ItemIcon);
			}

			if (_description) {
				_description.text = entity.ItemDescription;
			}

			if (_haveText) {
				_haveText.text = entity.HaveTitle;
			}

			if (_haveCountText) {
				_haveCountText.text = entity.HaveCount;
			}

			if (_buyAndUseContainer) {
				_buyAndUseContainer.SetActive(!entity.HasObjectForEdit);
			}

			if (_applyContainer) {
				_applyContainer.SetActive(entity.HasObjectForEdit);
			}

			if (_buyText) {
				_buyText.text = entity.BuyAndUse;
			}

			if (_applyText) {
				_applyText.text = entity.Apply;
			}

			if (_priceText) {
				_priceText.text = entity.Price;
			}

			if (_finalViewText) {
				_finalViewText.text = entity.FinalView;
			}
		}

		/// <summary>
		/// Resets the part selection so the window reopens with the background toggle on. This
		/// matches the background color ShowStart checks among the swatches.
		/// </summary>
		protected override void OnDisable()
		{
			base.OnDisable();
			if (_backgroundToggle) {
				_backgroundToggle.isOn = true;
			}
			if (_rodToggle) {
				_rodToggle.isOn = false;
			}
			if (_symbolToggle) {
				_symbolToggle.isOn = false;
			}
		}

		public GerbView GerbView
		{
			get {
				return _gerbView;
			}
		}

		/// <summary>
		/// Enables or disables every swatch and unchecks it. Swatches that have a color in
		/// initColors get that color when enabled and gray when disabled. For example, with three
		/// colors and five swatches, swatches 3 and 4 are unchecked but keep their old tint.
		/// </summary>
		public void SetColorActive(bool value, List<Color> initColors)
		{
			for (int i = 0; i < _colors.Count; i++) {
				var currentToggle = _colors[i];
				if (currentToggle == null) {
					continue;
				}
				currentToggle.enabled = value;
				currentToggle.isOn = false;
				if (initColors.Count > i) {
					var image = currentToggle.GetComponentInChildren<Image>();
					if (image) {
						image.color = (value ? initColors[i] : Color.gray);
					}
				}
			}
		}

		/// <summary>
		/// Works like SetColorActive, but instead of unchecking every swatch it checks the one
		/// whose painted color equals activeColor. Swatches with no color in initColors or no child
		/// Image keep their checked state.
		/// </summary>
		public void SetColorActiveAndToggle(bool value, List<Color> initColors, Color activeColor)
		{
			for (int i = 0; i < _colors.Count; i++) {
				var currentToggle = _colors[i];
				if (currentToggle == null) {
					continue;
				}
				currentToggle.enabled = value;

				if (initColors.Count > i) {
					var image = currentToggle.GetComponentInChildren<Image>();
					if (image) {
						image.color = (value ? initColors[i] : Color.gray);
						// The comparison runs after painting, so a disabled call paints swatches
						// gray and checks them only when activeColor is gray. Setting isOn raises
						// onValueChanged, so a newly checked swatch reaches ColorHandler and the
						// COLOR event.
						currentToggle.isOn = (image.color == activeColor);
					}
				}
			}
		}

		/// <summary>
		/// Passes the flag unchanged to both button switchers. The mediator passes true when the
		/// emblem equals the player's clan icon.
		/// </summary>
		public void SetClanGerbChanged(bool isNotChanged)
		{
			if (_applyButtonSwitcher) {
				_applyButtonSwitcher.Switch(isNotChanged);
			}

			if (_buyButtonSwitcher) {
				_buyButtonSwitcher.Switch(isNotChanged);
			}
		}

		public Image BackgroundImage
		{
			get {
				return _backgroundImage;
			}
		}

		public Image RodBackgroundmage
		{
			get {
				return _rodBackgroundmage;
			}
		}

		public Image RodIconImage
		{
			get {
				return _rodIconImage;
			}
		}

		public Image SymbolImage
		{
			get {
				return _symbolImage;
			}
		}
	}
}
