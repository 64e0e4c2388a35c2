/*
 * Shows a price and a resource icon on a button inside confirmation windows. Initialize stores the
 * sprite manager and fills a map from resource-type number to sprite name. SetData then writes the
 * price text and, when the type is in the map, loads and applies the matching sprite. Initialize
 * must come first, because until then the map is empty and SetData sets no icon.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using Pirates.Types;

namespace Pirates.ConfirmationWindow.Components
{
	public class ResourceButton : MonoBehaviour
	{
		[SerializeField]
		private Text _priceLabel;
		[SerializeField]
		private Image _resourceIcon;
		[SerializeField]
		private Button _buttonComponent;

		public Button ButtonComponent => _buttonComponent;

		private ISpriteManager _spriteManager;

		/// <summary>
		/// Keyed by the int value of ResourceType, so callers pass plain ints. It stays empty when
		/// no icon Image is assigned, which also keeps SetResourceIcon from touching a missing
		/// Image.
		/// </summary>
		private Dictionary<int, string> _iconDictionary = new Dictionary<int, string>();

		public void Initialize(ISpriteManager spriteManager)
		{
			_spriteManager = spriteManager;

			InitIconDictionary();
		}

		private void InitIconDictionary()
		{
			if (_resourceIcon == null) return;

			_iconDictionary.Clear();

			_iconDictionary.Add((int)ResourceType.CRYSTAL, "icon_hud_resource_crystal");
			_iconDictionary.Add((int)ResourceType.WOOD, "icon_hud_resource_wood");
			_iconDictionary.Add((int)ResourceType.BURGUNDY, "icon_hud_resource_gold");
			_iconDictionary.Add((int)ResourceType.FOOD, "icon_hud_resource_food");
			_iconDictionary.Add((int)ResourceType.STEEL, "icon_hud_resource_iron");
			_iconDictionary.Add((int)ResourceType.STONE, "icon_hud_resource_stone");
		}

		public void SetData(int resourceType, int price)
		{
			_priceLabel.text = price.ToString();

			SetResourceIcon(resourceType);
		}

		private void SetResourceIcon(int resourceType)
		{
			if (_iconDictionary.ContainsKey(resourceType))
			{
				_resourceIcon.SetSprite(_spriteManager.GetSprite(_iconDictionary.GetValue(resourceType)));
			}
		}
	}
}
