/*
 * Shows one bonus entry as an icon, a name and a quantity text; ObjView creates, fills and
 * recycles these views, and it matches recycled ones by the sprite exposed through Icon.
 */
using UnityEngine;
using UnityEngine.UI;
using Pirates.UI.WindowsData;

namespace Pirates.ObjectsWindow
{
    public class CustomChestView : MonoBehaviour
    {
        [SerializeField] private ImageOverride _iconImage;
        [SerializeField] private Text _nameText;
        [SerializeField] private Text _quantityText;

        public ImageOverride Icon { get { return _iconImage; } }

        /// <summary>
        /// A falsy bonus returns early and leaves whatever a recycled view showed before.
        /// </summary>
        public void SetData(BonusData data)
        {
            if (!data) { return; }

            SetIcon(data.Icon);
            SetName(data.Title);
            SetQuantity(data.Value);
        }

        public void SetIcon(AsyncSprite icon)
        {
            // Skips the assignment when the same sprite is already set.
            if (_iconImage.GetSprite() != icon)
            {
                _iconImage.SetSprite(icon);
            }
        }

        public void SetName(string text)
        {
            if (!_nameText) { return; }
            _nameText.text = text;
        }

        public void SetQuantity(string text)
        {
            if (!_quantityText) { return; }
            _quantityText.text = text;
        }
    }
}
