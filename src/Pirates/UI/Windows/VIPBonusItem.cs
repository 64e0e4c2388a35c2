/*
 * Renders one bonus row from a VIPBonusItemEntity: name, value, check mark, divider line and icon.
 */
using UnityEngine;
using UnityEngine.UI;

using Pirates.UI.Entity;

namespace Pirates.UI.Windows 
{
	public class VIPBonusItem : MonoBehaviour 
	{
		[SerializeField]
		private Text _nameText;

		[SerializeField]
		private Text _valueText;

		[SerializeField]
		private GameObject _checkImage;

		[SerializeField]
		private GameObject _bottomLine;

		[SerializeField]
		private ImageOverride _icon;

		public void SetContent(VIPBonusItemEntity data)
		{
			// A null entity leaves the row showing its previous content.
			if (data == null)
			{
				return;
			}

			_nameText.text = data.name;

			_valueText.text = data.value;

			SetCheckImageActive = data.showCheckImage;

			// Inverted, so hideBottonLine false keeps the line visible.
			SetBottonLineActive = !data.hideBottonLine;

			// The icon is skipped when no image is assigned, and it is reassigned only when the
			// sprite differs from the one already shown.
			if (_icon && AsyncImageUtils.GetSprite(_icon) != data.icon)
			{
				AsyncImageUtils.SetSprite (_icon, data.icon);
			}
		}

		public bool SetCheckImageActive
		{
			set {
				if (_checkImage)
				{
					_checkImage.gameObject.SetActive(value);
				}
			}
		}
		
		public bool SetBottonLineActive
		{
			set {
				if (_bottomLine)
				{
					_bottomLine.gameObject.SetActive(value);
				}
			}
		}
	}
}
