/*
 * Switches an Image between a normal and a toggled sprite when the toggled flag changes. Setting
 * the same value leaves the sprite as it is.
 */
using UnityEngine;

namespace UnityEngine.UI
{
	[ExecuteInEditMode()]
	[RequireComponent(typeof(Image))]
	public class SpriteToggle : MonoBehaviour
	{
		[SerializeField]
		private Image _image;

		[SerializeField]
		private Sprite _normalSprite;
		[SerializeField]
		private Sprite _toggledSprite;

		[HideInInspector()]
		[SerializeField()]
		private bool _toggled;

		public bool toggled
		{
			get { return _toggled; }
			set {
				// The sprite is only written on a change, so the image keeps its serialized sprite
				// until the flag first flips.
				if (_toggled != value) {
					_toggled = value;
					_image.sprite = _toggled ? _toggledSprite : _normalSprite;
				}
			}
		}

		void Awake()
		{
			if (_image == null) {
				_image = GetComponent<Image> ();
				if (_image == null) {
					GetComponentInChildren<Image> ();
				}
			}
		}
	}
}
