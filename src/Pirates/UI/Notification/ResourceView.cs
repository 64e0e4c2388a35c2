/*
 * Fills one resource row from a ResourceItem. The icon wrapper is shown only when an icon exists.
 * The quantity is formatted through PriceFormat and then TextsUtilites. The name is written only
 * when it is not empty, so an empty name keeps whatever text the reused row had before. Each UI
 * reference is checked before use, so unassigned fields are skipped.
 */
using Pirates.UI.HudNotification.Data;
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using Pirates.Utilities;




namespace Pirates.UI.Notification
{
    public class ResourceView : MonoBehaviour
    {
        [SerializeField]
        Image _icon;

        [SerializeField]
        GameObject _iconWrapper;

        [SerializeField]
        Text _quantity;

        [SerializeField]
        Text _name;

        public void SetContent(ResourceItem data)
        {
            if (!data) return;

            var isValidIcon = data.Icon != null;
            
            if(_iconWrapper)
            {
                _iconWrapper.SetActive(isValidIcon);
            }

            if (_icon && isValidIcon)
            {
                AsyncImageUtils.SetSprite(_icon, data.Icon);
            }           

            if(_quantity)
            {
                var format = PriceFormat.Format(data.Quantity);
                _quantity.text = TextsUtilites.GetCountableText(format);
            }

            if(_name && !string.IsNullOrEmpty(data.Name))
            {
                _name.text = data.Name;
            }
        }
    }
}
