/*
 * Fills one item row from an ItemDetailEntity through a plain Image. Each serialized reference is
 * optional and skipped when it is not assigned. It does not derive from ItemDetailView.
 */
using UnityEngine;
using UnityEngine.UI;
using Pirates.UI.Entity;

namespace Pirates.UI.Windows
{
	public class ItemChestDetailesView : MonoBehaviour
	{
		[SerializeField]
		private Image _iconImage;

		[SerializeField]
		private Text _nameText;
		
		[SerializeField]
		private Text _countText;

		[SerializeField]		
		private Image _backgroundImage;
		
		public void SetContent(ItemDetailEntity entity)
		{
			if (_iconImage)
			{
                AsyncImageUtils.SetSprite(_iconImage, entity.Icon);
			}
			
			if (_nameText)
			{
				_nameText.text = entity.Name;
			}

			if (_countText)
			{
				_countText.text = entity.Count;
			}

			if (_backgroundImage)
			{
				// The flag toggles only the Image component, so the background object itself stays
				// active.
				_backgroundImage.enabled = entity.BackgroundActive;
			}
		}
	}
}
