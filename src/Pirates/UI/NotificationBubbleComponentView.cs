/*
 * Notification badge built from a background image and a count label. Visible toggles the
 * background's object, GrayScale switches its material, SetCustomSprite loads a sprite into it,
 * and SetValue formats an integer through PriceFormat.FormatWhite.
 */
namespace Pirates.UI
{
	using UnityEngine;
	using UnityEngine.UI;
	using Utilities;

	public class NotificationBubbleComponentView : MonoBehaviour
	{
		[SerializeField]
		private Image _background;

		[SerializeField]
		private Text _text;
		
		[SerializeField]
		private Material _normalMaterial;
		[SerializeField]
		private Material _grayscaleMaterial;

		public bool Visible
		{
			set
			{
				if (_background)
				{
					_background.gameObject.SetActive(value);
				}
			}
		}

		public bool GrayScale
		{
			set
			{
				if (_background)
				{
					// True picks _grayscaleMaterial; false puts back _normalMaterial.
					_background.material = value ? _grayscaleMaterial : _normalMaterial;
				}
			}
		}

		public AsyncSprite SetCustomSprite
		{
			set
			{
				AsyncImageUtils.SetSprite(_background, value);
			}
		}

		public int SetValue
		{
			set
			{
				if (_text)
				{
					_text.text = PriceFormat.FormatWhite(value);
				}
			}
		}

		public Color SetTextColor
		{
			set
			{
				if (_text)
				{
					_text.color = value;
				}
			}
		}
	}
}
