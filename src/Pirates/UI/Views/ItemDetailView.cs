/*
 * Fills one item row from an ItemDetailEntity or from single values. Every serialized reference is
 * optional, and the Unity null checks skip any that are not assigned in the prefab.
 * ChestDetailesView extends SetContent to add a content list.
 */
using UnityEngine;
using UnityEngine.UI;
using Pirates.UI.Entity;

namespace Pirates.UI.Views
{
	public class ItemDetailView : MonoBehaviour
	{
		[SerializeField]
		private ImageOverride _icon;
		
		[SerializeField]
		private Text _name;
		
		[SerializeField]
		private Text _count;
		
		[SerializeField]
		private Image _backgroundImage;

        /// <summary>
        /// Virtual so that ChestDetailesView can fill the base fields first and then its own.
        /// </summary>
        public virtual void SetContent(ItemDetailEntity entity)
        {
            if (_icon)
            {
                AsyncImageUtils.SetSprite(_icon, entity.Icon);
            }
            
            if (_name)
            {
                _name.text = entity.Name;
            }

            if (_count)
            {
                _count.text = entity.Count;
            }

            if (_backgroundImage)
            {
                // The flag toggles only the Image component, so the background object itself stays
                // active.
                _backgroundImage.enabled = entity.BackgroundActive;
            }
        }

        public void SetIcon(AsyncSprite sprite)
        {
            if (_icon)
            {
                AsyncImageUtils.SetSprite(_icon, sprite);
            }
        }

        /// <summary>
        /// The label here reads "+count", for example "+5", while entity counts arrive already
        /// formatted such as "x5".
        /// </summary>
        public void SetCount(int count)
        {
            if (_count)
            {
                _count.text = "+" + count;
            }
        }

        public void SetName(string value)
        {
            if (_name)
            {
                _name.text = value;
            }
        }
	}
}
