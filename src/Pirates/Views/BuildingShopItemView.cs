/*
 * Shows one building entry in the shop: icon, name, built count or notification, build time,
 * build/switch/info buttons, and up to four resource cost rows. Initialize must run first. It maps
 * resource ids 2 to 5 onto the four cost rows, binds the quantity title to localization, and hides
 * every row. AddResource later reveals only the rows for costs it is given. The count and the
 * notification share one slot, and SwitchMode chooses between the build and switch button groups.
 */
using Injection;
using Pirates.Managers;
using Pirates.Records;
using Pirates.UI;
using Pirates.UI.Views;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.Views
{
	public class BuildingShopItemView : MonoBehaviour
	{
		[SerializeField]
		private ImageOverride _icon;

		[SerializeField]
		private ShaderSwitcher _shaderSwitcher;

		[SerializeField]
		private Text _itemName;

		[SerializeField]
		[Space(5f)]
		private Text _buildingsCountTitle;

		[SerializeField]
		private Text _buildingsCount;

		[SerializeField]
		private Text _notificationText;

		[SerializeField]
		private GameObject _notificationContainer;

		[SerializeField]
		private GameObject _buildingCountContainer;

		[SerializeField]
		[Space(5f)]
		private Image _timerIcon;

		[SerializeField]
		private GameObject _wrapperTimerIcon;

		[SerializeField]
		private Text _createTime;

		[SerializeField]
		private Button _buildButton;

		[SerializeField]
		private Text _buildButtonText;

		[SerializeField]
		private Button _switchButton;

		[SerializeField]
		private Text _swithcButtonText;

		[SerializeField]
		private Button _infoButton;

		[SerializeField]
		private ShaderSwitcher _buildButtonShaderSwitch;

		[SerializeField]
		private ShaderSwitcher _switchButtonShaderSwitch;

		[SerializeField]
		private BuildingShopItemResourceView _food;

		[SerializeField]
		private BuildingShopItemResourceView _wood;

		[SerializeField]
		private BuildingShopItemResourceView _iron;

		[SerializeField]
		private BuildingShopItemResourceView _stone;

		/// <summary>
		/// Keys 2 food, 3 wood, 4 iron, 5 stone, filled in Initialize; any other id is ignored by
		/// the lookups below.
		/// </summary>
		private Dictionary<int, BuildingShopItemResourceView> _resourceCollection = new Dictionary<int, BuildingShopItemResourceView>();

		public Button BuildButton
		{
			get
			{
				return this._buildButton;
			}
		}

		/// <summary>
		/// Shows the count container and hides the notification. NotificationText does the reverse,
		/// so whichever is set last is visible.
		/// </summary>
		public string BuildingCount
		{
			set
			{
				this._buildingCountContainer.SetActive(true);
				this._notificationContainer.SetActive(false);
				this._buildingsCount.text = value;
			}
		}

		public Text BuildingName
		{
			get
			{
				return this._itemName;
			}
		}

		public string BuildTime
		{
			set
			{
				this._createTime.text = value;
			}
		}

		public Text BuildButtonText
		{
			get
			{
				return this._buildButtonText;
			}
		}

		/// <summary>
		/// Passes the flag to the icon's ShaderSwitcher.
		/// </summary>
		public bool GrayScaleIcon
		{
			set
			{
				this._shaderSwitcher.Switch(value);
			}
		}

		public AsyncSprite Icon
		{
			set
			{
				AsyncImageUtils.SetSprite(this._icon, value);
			}
		}

		public Button InfoButton
		{
			get
			{
				return this._infoButton;
			}
		}

		public string NotificationText
		{
			set
			{
				this._buildingCountContainer.SetActive(false);
				this._notificationContainer.SetActive(true);
				this._notificationText.text = value;
			}
		}

		public int ObjectId
		{
			get;
			set;
		}

		/// <summary>
		/// Toggles the buttons' parent objects rather than the buttons, so everything grouped with
		/// each button shows or hides with it; exactly one group is visible.
		/// </summary>
		public bool SwitchMode
		{
			set
			{
				this._switchButton.gameObject.transform.parent.gameObject.SetActive(value);
				this._buildButton.gameObject.transform.parent.gameObject.SetActive(!value);
			}
		}

		public Button SwitchButton
		{
			get
			{
				return this._switchButton;
			}
		}

		public Text SwitchButtonText
		{
			get
			{
				return this._swithcButtonText;
			}
		}

		public bool TimerIconVisible
		{
			set
			{
				this._wrapperTimerIcon.SetActive(value);
			}
		}

		public BuildingShopItemView()
		{
		}

		/// <summary>
		/// An id with no row is ignored; for example 6, which the window's resource map has, has no
		/// row here. Rows are only shown here and only hidden in Initialize.
		/// </summary>
		public void AddResource(int id, int count)
		{
			if (this._resourceCollection.TryGetValue(id, out BuildingShopItemResourceView buildingShopItemResourceView))
			{
				buildingShopItemResourceView.gameObject.SetActive(true);
				buildingShopItemResourceView.SetValue(count);
			}
		}

		public void BuildButtonGrayscale(bool value)
		{
			this._buildButtonShaderSwitch.Switch(value);
		}

		/// <summary>
		/// Uses Dictionary.Add, so a second call throws on the duplicate keys; it must run once per
		/// item.
		/// </summary>
		public void Initialize(LocalizationManager localizationManager)
		{
			this._resourceCollection.Add(2, this._food);
			this._resourceCollection.Add(3, this._wood);
			this._resourceCollection.Add(4, this._iron);
			this._resourceCollection.Add(5, this._stone);
			localizationManager.Bind(this._buildingsCountTitle, UIText.QUANTITY, "text");
			foreach (KeyValuePair<int, BuildingShopItemResourceView> _resourceCollection in this._resourceCollection)
			{
				// Rows left unassigned are stored but skipped here, so Initialize does not touch
				// them.
				if (_resourceCollection.Value == null)
				{
					continue;
				}
				_resourceCollection.Value.Initialize();
				_resourceCollection.Value.gameObject.SetActive(false);
			}
		}

		public void SetResourceName(int id, string name)
		{
			if (this._resourceCollection.TryGetValue(id, out BuildingShopItemResourceView value))
			{
				value.SetResourceName(name);
			}
		}

		/// <summary>
		/// Toggles the row's valid/invalid marker; ids without a row are ignored.
		/// </summary>
		public void SetResourceValid(int id, bool valid)
		{
			if (this._resourceCollection.TryGetValue(id, out BuildingShopItemResourceView buildingShopItemResourceView))
			{
				buildingShopItemResourceView.SetValid(valid);
			}
		}
	}
}
