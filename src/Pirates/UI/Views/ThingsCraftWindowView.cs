/*
 * Builds a crafting window from three areas: a main panel with item image, gold price, material
 * slots, comparison table and create buttons; a craft-progress panel with accelerate and cancel
 * buttons; and an overlay item picker. Unity button clicks are caught by private handlers and
 * raised again as the view's own events, carrying a slot number, an overlay item's id and level,
 * or nothing. Almost every property checks its serialized reference for null and falls back to a
 * default when it is unassigned. Awake creates a hidden Pool child, and its PrefabPoolFactory is
 * handed to the comparison table before each table update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pirates.Managers;
using Pirates.UI.Entity;
using Pirates.UI.Mediators;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace Pirates.UI.Views
{
	[Serializable]
	public class IconWithBack
	{
		[SerializeField]
		public Image Icon;

		[SerializeField]
		public Image Back;
	}

	/// <summary>
	/// One material slot. A click raises OnClick with the Slot value the owner assigned, not the
	/// slot's position in any list.
	/// </summary>
	public class SlotView : MonoBehaviour
	{
		[SerializeField]
		public Image _icon;

		[SerializeField]
		public Image _back;

		[SerializeField]
		public Button _button;

		private readonly OneListener<int> _onClick = new OneListener<int>();

		public event Action<int> OnClick
		{
			add { this._onClick.Add(value); }
			remove { this._onClick.Remove(value); }
		}

		/// <summary>
		/// The listener is added on enable and removed on disable, so a slot that is toggled many
		/// times still holds one handler on its button.
		/// </summary>
		private void OnEnable()
		{
			if (this._button != null)
				this._button.onClick.AddListener(this.OnClickHandler);
		}

		private void OnDisable()
		{
			if (this._button != null)
				this._button.onClick.RemoveListener(this.OnClickHandler);
		}

		public int            Slot       { get; set; }

		/// <summary>
		/// When _icon is unassigned, the getter returns null and the setter does nothing.
		/// </summary>
		public AsyncSprite    Icon
		{
			get
			{
				if (this._icon != null)
					return this._icon.GetSprite();
				return null;
			}
			set
			{
				if (this._icon != null)
					this._icon.SetSprite(value);
			}
		}

		public AsyncSprite    Back
		{
			get
			{
				if (this._back != null)
					return this._back.GetSprite();
				return null;
			}
			set
			{
				if (this._back != null)
					this._back.SetSprite(value);
			}
		}

		/// <summary>
		/// Toggles the icon's whole GameObject, not just the Image. Reading it gives activeSelf,
		/// which stays true even while a parent is inactive.
		/// </summary>
		public bool       ShowIcon
		{
			get
			{
				if (this._icon != null)
					return this._icon.gameObject.activeSelf;
				return false;
			}
			set
			{
				if (this._icon != null)
					this._icon.gameObject.SetActive(value);
				
			}
		}

		/// <summary>
		/// Sends Slot as it stands at click time.
		/// </summary>
		private void OnClickHandler()
		{
			this._onClick.Invoke(this.Slot);
		}
	}

	public class ThingsCraftWindowView : LocalizedWindowView
	{
		[SerializeField]
		[Header("MAIN ITEMS")]
		private ImageOverride _craftThingImage;

		[SerializeField]
		private Text _craftThingTitle;

		[SerializeField]
		private Image _goldIcon;

		[SerializeField]
		private Text _goldLabel;

		/// <summary>
		/// OnEnable and OnDisable loop over this list without null checks, so the list and every
		/// entry must be assigned. Slots are filled by index in SetSlot.
		/// </summary>
		[SerializeField]
		private List<SlotView> _materialImages;

		/// <summary>
		/// SetBonuses and SetChanceValue assign the pool factory to the table before every call
		/// into it.
		/// </summary>
		[SerializeField]
		private CraftItemComparisonTable _table;

		[SerializeField]
		private Button _createButton;

		[SerializeField]
		private ShaderSwitcher _createButtonShader;

		[SerializeField]
		private Text _createButtonText;

		[SerializeField]
		private Text _upgradeTimeTitle;

		[SerializeField]
		private Text _upgradeTimeText;

		[SerializeField]
		private Text _instantUpgradeTitle;

		[SerializeField]
		private Text _instantUpgradeText;

		[SerializeField]
		private Button _createImmediatelyButton;

		[SerializeField]
		private Text _createImmediatelyButtonText;

		[SerializeField]
		private GameObject _priceContainer;

		[SerializeField]
		[Header("CRAFT PROGRESS")]
		private GameObject _progressContainer;

		[SerializeField]
		private Slider _progressBar;

		[SerializeField]
		private Text _progressText;

		[SerializeField]
		private Image _progressImage;

		[SerializeField]
		private Button _accelerateButton;

		[SerializeField]
		private ShaderSwitcher _accelerateButtonShader;

		[SerializeField]
		private Text _accelerateButtonText;

		[SerializeField]
		private Image _accelerateButtonImage;

		[SerializeField]
		private Button _cancelButton;

		[SerializeField]
		private Text _cancelButtonText;

		[SerializeField]
		private Text _progressBarTitle;


		[Header("OVERLAY POPUP")]
		[SerializeField]
		protected Button _overlayCloseButton;

		[SerializeField]
		protected Button _overlayBackButton;

		[SerializeField]
		private Text _overlayTitle;

		[SerializeField]
		private GameObject _overlayContainer;

		[SerializeField]
		private GameObject _overlayBackground;

		/// <summary>
		/// The overlay picker's main entry, followed by its rows. SetOverlayData fills the rows by
		/// position.
		/// </summary>
		[SerializeField]
		private ThingsCraftItemView _mainItem;

		[SerializeField]
		private List<ThingsCraftItemView> _items;

		[SerializeField]
		private Text _selectTitleLabel;

		[SerializeField]
		private Text _selectDescriptionLabel;

		[SerializeField]
		private Button _infoBubbleButton;

		[SerializeField]
		private BubbleInfoView _bubbleInfoViewPrefab;
		/// <summary>
		/// Created from the prefab on the first ShowInfoBubble call that finds it missing, then
		/// reused.
		/// </summary>
		private BubbleInfoView _bubbleInfoView;
		private RectTransform _infoBubbleTransform;


		/// <summary>
		/// Each public event below passes add and remove to a private OneListener, and a matching
		/// private handler calls Invoke when its button fires.
		/// </summary>
		private readonly OneListener<int> _onSlotClickEvent = new OneListener<int>();

		public event Action<int> OnSlotClickEvent
		{
			add { _onSlotClickEvent.Add(value); }
			remove { _onSlotClickEvent.Remove(value); }
		}

		private readonly OneListener<int, int> _onOverlayClickEvent = new OneListener<int, int>();

		public event Action<int, int> OnOverlayClickEvent
		{
			add { _onOverlayClickEvent.Add(value); }
			remove { _onOverlayClickEvent.Remove(value); }
		}

		private readonly OneListener _onOverlayClose = new OneListener();

		public event Action           OnOverlayClose
		{
			add { _onOverlayClose.Add(value); }
			remove { _onOverlayClose.Remove(value); }
		}

		private readonly OneListener _onOverlayBack = new OneListener();

		public event Action           OnOverlayBack
		{
			add { _onOverlayBack.Add(value); }
			remove { _onOverlayBack.Remove(value); }
		}

		private OneListener _onCreateButtonClick = new OneListener();

		public event Action OnCreateButtonClick
		{
			add { _onCreateButtonClick.Add(value); }
			remove { _onCreateButtonClick.Remove(value); }
		}

		private OneListener _onCreateImmediatelyButtonClick = new OneListener();

		public event Action OnCreateImmediatelyButtonClick
		{
			add { _onCreateImmediatelyButtonClick.Add(value); }
			remove { _onCreateImmediatelyButtonClick.Remove(value); }
		}

		private OneListener _onAccelerateButtonClick = new OneListener();

		public event Action OnAccelerateButtonClick
		{
			add { _onAccelerateButtonClick.Add(value); }
			remove { _onAccelerateButtonClick.Remove(value); }
		}

		private OneListener _onCancelButtonClick = new OneListener();

		public event Action OnCancelButtonClick
		{
			add { _onCancelButtonClick.Add(value); }
			remove { _onCancelButtonClick.Remove(value); }
		}


		/// <summary>
		/// Inactive container made in Awake. Anything parented under it is hidden in the hierarchy.
		/// </summary>
		private GameObject _pool;

		private PrefabPoolFactory _factory;

		private List<CraftMaterialView> _materials;

		/// <summary>
		/// Runs before the first OnEnable, so the factory exists before the table is used.
		/// SetParent with false keeps the pool's local transform values instead of its world
		/// position.
		/// </summary>
		private void Awake()
		{
			_pool = new GameObject("Pool");
			_pool.SetActive(false);
			_pool.transform.SetParent(transform, false);
			_factory = new PrefabPoolFactory(_pool);
		}

		/// <summary>
		/// The base OnEnable is called first so its work still runs. Each add here has a matching
		/// remove in OnDisable, so repeated enable and disable cycles do not stack handlers.
		/// </summary>
		private void OnEnable()
		{
			base.OnEnable();

			if (this._overlayCloseButton != null)
				this._overlayCloseButton.onClick.AddListener(this.OnOverlayCloseButton);

			if (this._overlayBackButton != null)
				this._overlayBackButton.onClick.AddListener(this.OnOverlayBackButton);

			if (_createButton != null)
				_createButton.onClick.AddListener(OnClickCreatedButton);

			if (_createImmediatelyButton != null)
				_createImmediatelyButton.onClick.AddListener(OnClickImmediatelyButton);

			if (_accelerateButton != null)
				_accelerateButton.onClick.AddListener(OnClickAccelerateButton);

			if (_cancelButton != null)
				_cancelButton.onClick.AddListener(OnClickCancelButton);

			foreach (var button in _materialImages)
				button.OnClick += OnSlotClick;

			// Uses Unity's object truth test, which is false for both unassigned and destroyed
			// objects.
			if(_infoBubbleButton)
				_infoBubbleButton.onClick.AddListener(ShowInfoBubble);
		}

		private void OnDisable()
		{
			base.OnDisable();

            if (this._overlayCloseButton != null)
				this._overlayCloseButton.onClick.RemoveListener(this.OnOverlayCloseButton);
			if (this._overlayBackButton != null)
				this._overlayBackButton.onClick.RemoveListener(this.OnOverlayBackButton);

			if (_createButton != null)
				_createButton.onClick.RemoveListener(OnClickCreatedButton);

			if (_createImmediatelyButton != null)
				_createImmediatelyButton.onClick.RemoveListener(OnClickImmediatelyButton);

			if (_accelerateButton != null)
				_accelerateButton.onClick.RemoveListener(OnClickAccelerateButton);

			if (_cancelButton != null)
				_cancelButton.onClick.RemoveListener(OnClickCancelButton);

			foreach (var button in _materialImages)
				button.OnClick -= OnSlotClick;

			// RemoveAllListeners clears every listener on this button, not only ShowInfoBubble.
			if(_infoBubbleButton)
				_infoBubbleButton.onClick.RemoveAllListeners();
		}

		/// <summary>
		/// The factory is set before SetData each time, so the table has it no matter which of the
		/// two methods runs first.
		/// </summary>
		public void SetBonuses(CraftItemInfo data)
		{
			_table.Factory = _factory;
			_table.SetData(data);
		}

		public void SetChanceValue(int id, string text)
		{
			_table.Factory = _factory;
			_table.SetBestChance(id, text);
		}

		/// <summary>
		/// Data is matched to slot views by position. With 5 slots and 3 views, items 3 and 4 are
		/// ignored. With fewer slots than views, the trailing views keep whatever they showed
		/// before.
		/// </summary>
		public void SetSlots(List<CraftMaterialItem> slots)
		{
			for (int i = 0; i < slots.Count; i++)
				SetSlot(slots[i], i);
		}
		
		public void SetSlot(CraftMaterialItem slot, int i)
		{
			// ElementAtOrDefault returns null past the end of the list, so an index beyond the
			// views is skipped rather than thrown.
			var comp = _materialImages.ElementAtOrDefault(i);

			if (comp != null)
			{
				comp.Slot    = slot.Slot;
				comp.Back    = slot.Back;
				comp.Icon    = slot.Icon;
				comp.ShowIcon = slot.ShowIcon;
			}
		}

		/// <summary>
		/// The bar is set to max minus value, so it fills as value falls. With min 0, max 60 and
		/// value 15, the bar sits at 45; with value 0 it is full. The text is set separately and is
		/// not derived from these numbers.
		/// </summary>
		public void SetProgress(float min, float max, float value, string text)
		{
			if (_progressBar != null)
			{
				_progressBar.minValue = min;
				_progressBar.maxValue = max;
				_progressBar.value    = max - value;
			}

			if (_progressText != null)
				_progressText.text = text;
		}

		/// <summary>
		/// data, data.mainItem's container and data.items must be non-null. Items past the length
		/// of _items are skipped, and each filled row is subscribed so its clicks reach
		/// OnOverlayClickEvent.
		/// </summary>
		public void SetOverlayData(ThingsCraftItemsWindowEntity data)
		{
			if (_mainItem != null)
				_mainItem.SetData(data.mainItem);

			for (int i = 0; i < data.items.Count; i++)
			{
				var item = _items.ElementAtOrDefault (i);
				if (item != null)
				{
					item.SetData(data.items.ElementAt(i));
					item.OnClick += OnOverlayClickItem;
				}
			}
		}

		/// <summary>
		/// Passed unchanged to the info bubble in ShowInfoBubble. It stays null until something
		/// sets it.
		/// </summary>
		public Dictionary<int, string> LevelToName {get; set;}

		/// <summary>
		/// The text properties down to InstantUpgradeButtonText return String.Empty when their
		/// label is unassigned. The progress, overlay and select text properties further down
		/// return null instead.
		/// </summary>
		public string CraftThingTitle
		{
			get
			{
				if (this._craftThingTitle != null)
					return this._craftThingTitle.text;

				return String.Empty;
			}
			set
			{
				if (this._craftThingTitle != null)
					this._craftThingTitle.text = value;
			}
		}

		public AsyncSprite CraftThingImage
		{
			get
			{
				if (this._craftThingImage != null)
					return this._craftThingImage.GetSprite();
				return null;
			}
			set
			{
				if (this._craftThingImage != null)
					this._craftThingImage.SetSprite(value);
			}
		}

		/// <summary>
		/// Write-only. Right after SetSprite, the image is resized to the native size of the sprite
		/// it then holds.
		/// </summary>
		public AsyncSprite GoldIcon
		{
			set
			{
				if (this._goldIcon != null)
				{
					this._goldIcon.SetSprite(value);
					this._goldIcon.SetNativeSize();
				}
			}
		}

		public string GoldLabel
		{
			get
			{
				if (this._goldLabel != null)
					return this._goldLabel.text;

				return String.Empty;
			}
			set
			{
				if (this._goldLabel != null)
					this._goldLabel.text = value;
			}
		}

		/// <summary>
		/// Reads white when the label is unassigned.
		/// </summary>
		public Color GoldLabelColor
		{
			get
			{
				if (this._goldLabel != null)
					return this._goldLabel.color;
				return Color.white;
			}
			set
			{
				if (this._goldLabel != null)
					this._goldLabel.color = value;
			}
		}

		public string UpgradeTimeTitle
		{
			get
			{
				if (this._upgradeTimeTitle != null)
					return this._upgradeTimeTitle.text;

				return String.Empty;
			}
			set
			{
				if (this._upgradeTimeTitle != null)
					this._upgradeTimeTitle.text = value;
			}
		}

		public string UpgradeTimeText
		{
			get
			{
				if (this._upgradeTimeText != null)
					return this._upgradeTimeText.text;

				return String.Empty;
			}
			set
			{
				if (this._upgradeTimeText != null)
					this._upgradeTimeText.text = value;
			}
		}

		/// <summary>
		/// Only the ShaderSwitcher's flag is changed here; _createButton itself is not touched by
		/// this property.
		/// </summary>
		public bool CreateButtonGrayscaled
		{
			get
			{
				if (this._createButtonShader != null)
					return this._createButtonShader.IsDisable;
				return false;
			}
			set
			{
				if (this._createButtonShader != null)
					this._createButtonShader.IsDisable = value;
			}
		}

		public string CreateButtonText
		{
			get
			{
				if (this._createButtonText != null)
					return this._createButtonText.text;

				return String.Empty;
			}
			set
			{
				if (this._createButtonText != null)
					this._createButtonText.text = value;
			}
		}

		public string InstantUpgradeTitle
		{
			get
			{
				if (this._instantUpgradeTitle != null)
					return this._instantUpgradeTitle.text;

				return String.Empty;
			}
			set
			{
				if (this._instantUpgradeTitle != null)
					this._instantUpgradeTitle.text = value;
			}
		}

		public string InstantUpgradeText
		{
			get
			{
				if (this._instantUpgradeText != null)
					return this._instantUpgradeText.text;

				return String.Empty;
			}
			set
			{
				if (this._instantUpgradeText != null)
					this._instantUpgradeText.text = value;
			}
		}

		public string InstantUpgradeButtonText
		{
			get
			{
				if (this._createImmediatelyButtonText != null)
					return this._createImmediatelyButtonText.text;

				return String.Empty;
			}
			set
			{
				if (this._createImmediatelyButtonText != null)
					this._createImmediatelyButtonText.text = value;
			}
		}

		/// <summary>
		/// Shows or hides the whole progress panel and reports its activeSelf. EnablePriceContainer
		/// below does the same for the price container.
		/// </summary>
		public bool EnableProgress
		{
			get
			{
				if (this._progressContainer != null)
					return this._progressContainer.activeSelf;

				return false;
			}
			set
			{
				if (this._progressContainer != null)
					this._progressContainer.SetActive(value);
			}
		}

		public bool EnablePriceContainer
		{
			get
			{
				if (this._priceContainer != null)
					return this._priceContainer.activeSelf;
				
				return false;
			}
			set
			{
				if (this._priceContainer != null)
					this._priceContainer.SetActive(value);
			}
		}

		/// <summary>
		/// Write-only. Sets the image inside the progress panel, not the main item image.
		/// </summary>
		public AsyncSprite IconSprite
		{
			set
			{
				if (this._progressImage != null)
					this._progressImage.SetSprite(value);
			}
		}

		public string AccelerateButtonText
		{
			get
			{
				if (this._accelerateButtonText != null)
					return this._accelerateButtonText.text;
				return null;
			}
			set
			{
				if (this._accelerateButtonText != null)
					this._accelerateButtonText.text = value;
			}
		}

		public AsyncSprite AccelerateButtonSprite
		{
			get
			{
				if (this._accelerateButtonImage != null)
					return this._accelerateButtonImage.GetSprite();
				return null;
			}
			set
			{
				if (this._accelerateButtonImage != null)
					this._accelerateButtonImage.SetSprite(value);
			}
		}

		public bool AccelerateButtonGrayscaled
		{
			get
			{
				if (this._accelerateButtonShader != null)
					return this._accelerateButtonShader.IsDisable;
				return false;
			}
			set
			{
				if (this._accelerateButtonShader != null)
					this._accelerateButtonShader.IsDisable = value;
			}
		}

		public string CancelButtonText
		{
			get
			{
				if (this._cancelButtonText != null)
					return this._cancelButtonText.text;

				return null;
			}
			set
			{
				if (this._cancelButtonText != null)
					this._cancelButtonText.text = value;
			}
		}

		public string ProgressTitle
		{
			get
			{
				if (this._progressBarTitle != null)
					return this._progressBarTitle.text;
				
				return null;
			}
			set
			{
				if (this._progressBarTitle != null)
					this._progressBarTitle.text = value;
			}
		}

		/// <summary>
		/// The overlay and its background are separate objects, so they can be shown or hidden
		/// independently.
		/// </summary>
		public bool ShowOverlay
		{
			get
			{
				if (this._overlayContainer != null)
					return this._overlayContainer.activeSelf;

				return false;
			}
			set
			{
				if (this._overlayContainer != null)
					this._overlayContainer.SetActive(value);
			}
		}

		public bool ShowOverlayBackground
		{
			get
			{
				if (this._overlayBackground != null)
					return this._overlayBackground.activeSelf;

				return false;
			}
			set
			{
				if (this._overlayBackground != null)
					this._overlayBackground.SetActive(value);
			}
		}

		public string OverlayTitle
		{
			get
			{
				if (this._overlayTitle != null)
					return this._overlayTitle.text;

				return null;
			}
			set
			{
				if (this._overlayTitle != null)
					this._overlayTitle.text = value;
			}
		}

		public string SelectTitleLabel
		{
			get
			{
				if (this._selectTitleLabel != null)
					return this._selectTitleLabel.text;
				
				return null;
			}
			set
			{
				if (this._selectTitleLabel != null)
					this._selectTitleLabel.text = value;
			}
		}

		public string SelectDescriptionLabel
		{
			get
			{
				if (this._selectDescriptionLabel != null)
					return this._selectDescriptionLabel.text;
				
				return null;
			}
			set
			{
				if (this._selectDescriptionLabel != null)
					this._selectDescriptionLabel.text = value;
			}
		}

		/// <summary>
		/// Each private handler below forwards one Unity click to its OneListener.
		/// </summary>
		private void OnOverlayBackButton()
		{
			if (this._onOverlayBack != null)
				this._onOverlayBack.Invoke();
		}

		private void OnOverlayCloseButton()
		{
			if (this._onOverlayClose != null)
				this._onOverlayClose.Invoke();
		}

		private void OnClickCreatedButton()
		{
			if (this._onCreateButtonClick != null)
				this._onCreateButtonClick.Invoke();
		}

		private void OnOverlayClickItem(int id, int level)
		{
			if (this._onOverlayClickEvent != null)
				this._onOverlayClickEvent.Invoke(id, level);
		}

		private void OnClickImmediatelyButton()
		{
			if (this._onCreateImmediatelyButtonClick != null)
				this._onCreateImmediatelyButtonClick.Invoke();
		}

		private void OnClickAccelerateButton()
		{
			if (this._onAccelerateButtonClick != null)
				this._onAccelerateButtonClick.Invoke();
		}

		private void OnClickCancelButton()
		{
			if (this._onCancelButtonClick != null)
				this._onCancelButtonClick.Invoke();
		}

		/// <summary>
		/// index is the SlotView's Slot value, not its position in _materialImages.
		/// </summary>
		private void OnSlotClick(int index)
		{
			if (_onSlotClickEvent != null)
				_onSlotClickEvent.Invoke(index);
		}

		/// <summary>
		/// The button's RectTransform is cached on first use. If the button is unassigned, or its
		/// transform is not a RectTransform, the cache stays null and null is passed on.
		/// </summary>
		private void ShowInfoBubble()
		{
			if(!_infoBubbleTransform && _infoBubbleButton)
				_infoBubbleTransform = _infoBubbleButton.transform as RectTransform;
			
			ShowInfoBubble(_infoBubbleTransform);
		}

		/// <summary>
		/// Returns without doing anything if there is no prefab, or if GetInstance yields nothing.
		/// Otherwise one instance is kept and reused, and each call passes it the current
		/// LevelToName and the given anchor.
		/// </summary>
		public void ShowInfoBubble(RectTransform transf)
		{
			if(!_bubbleInfoViewPrefab)
				return;
			
			if(!_bubbleInfoView)
				_bubbleInfoView = _bubbleInfoViewPrefab.GetInstance<BubbleInfoView>();
			
			if(!_bubbleInfoView)
				return;
			
			_bubbleInfoView.SetData(LevelToName, transf);
		}
	}
}
