/*
 * One HUD resource slot: it shows an icon and a value text and reports its resource id when its
 * button is clicked. It switches the text between its original color and a fixed red to show
 * whether the resource is sufficient.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Globalization;

namespace Pirates.UI
{
    public class ResourceItemView : MonoBehaviour
    {
        public event Action<int> ON_RESOURCE_CLICK
        {
            add { _onResourceButtonClick.Add(value); }
            remove { _onResourceButtonClick.Remove(value); }
        }
        
        [SerializeField]
        private Text _resourceText;
        [SerializeField]
        private Button _resourceButton;
        [SerializeField]
        private ImageOverride _image;

        private int _resourceId;
        private Color _defaultColor;
        private Color _redColor;
        
        private readonly OneListener<int> _onResourceButtonClick = new OneListener<int>();
        
        /// <summary>
        /// Each call adds another click listener to the button, so this should run once per slot.
        /// </summary>
        public void Initialize(int resourceId, AsyncSprite sprite)
        {
            AsyncImageUtils.Set(_image, sprite);
            _resourceId = resourceId;
            if (_resourceButton)
            {
                _resourceButton.onClick.AddListener(ResourceButtonClick);
            }
            
            // The hex digits parse to 0xRRGGBB. Shifting by 16 and by 8 and masking with 255
            // extracts the red, green and blue bytes, each scaled to 0..1, and alpha stays 1.
            var color = int.Parse("e73434", NumberStyles.AllowHexSpecifier);
            _redColor = new Color(((color >> 16) & 255) / 255f, ((color >> 8) & 255) / 255f, (color & 255) / 255f);
            // Captured before any call to Sufficient, so Sufficient(true) restores the prefab's
            // text color.
            _defaultColor = _resourceText.color;
            _resourceText.text = "0";
        }

        public int ResourceId { get { return _resourceId; } }
        
        public void SetResourceValue(string value)
        {
            _resourceText.text = value;
        }
        
        public void Sufficient(bool value)
        {
            if (value)
            {
                _resourceText.color = _defaultColor;
            }
            else
            {
                _resourceText.color = _redColor;
            }
        }

        private void ResourceButtonClick()
        {
            _onResourceButtonClick.Invoke(_resourceId);
        }
    }
}
