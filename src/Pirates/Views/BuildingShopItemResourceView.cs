/*
 * Shows one resource cost row of a shop item: price, resource name, icon and a valid/invalid
 * marker pair. The setters check their components for null, so a row may lack some of them.
 * Initialize records the price text's starting colour.
 */
using Injection;
using Pirates.Managers;
using Pirates.Records;
using Pirates.UI.Views;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.Views
{
	public class BuildingShopItemResourceView : MonoBehaviour
	{
		[SerializeField]
		private Text _price;

		[SerializeField]
		private Text _resourceName;

		[SerializeField]
		private Image _resourceImage;

		[SerializeField]
		private Image _validResourceImage;

		[SerializeField]
		private Image _invalidResourceImage;

		private Color _defaultColor;

		public BuildingShopItemResourceView()
		{
		}

		/// <summary>
		/// Needs _price to be assigned; unlike the setters, it reads the component without a null
		/// check.
		/// </summary>
		public void Initialize()
		{
			this._defaultColor = this._price.color;
		}

		public void SetResourceImage(AsyncSprite icon)
		{
			if (this._resourceImage != null)
			{
				AsyncImageUtils.SetSprite(this._resourceImage, icon);
			}
		}

		public void SetValue(int value)
		{
			if (this._price != null)
			{
				this._price.text = value.ToString();
			}
		}

		public void SetResourceName(string name)
		{
			if (this._resourceName != null)
			{
				// A name such as "Wood" is shown as "Wood:".
				this._resourceName.text = string.Concat(name, ":");
			}
		}

		/// <summary>
		/// Both markers must be present; they are always toggled opposite to each other, so exactly
		/// one shows.
		/// </summary>
		public void SetValid(bool value)
		{
			if (this._validResourceImage != null && this._invalidResourceImage != null)
			{
				this._validResourceImage.gameObject.SetActive(value);
				this._invalidResourceImage.gameObject.SetActive(!value);
			}
		}
	}
}
