/*
 * Loads a sprite from Resources by path into the Image on the same object while this component is
 * enabled, including in edit mode, and unloads its texture on disable, on destroy or when the path
 * changes. The ResourcePath setter unloads the old sprite before loading the new one. LoadSprite
 * does nothing until OnEnable sets _enabled, so a path set while disabled is loaded on the next
 * enable.
 */
using UnityEngine;

namespace UnityEngine
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(UnityEngine.UI.Image))]
    public class AsyncImageResource : MonoBehaviour
    {
        [SerializeField]
        private string _resourcePath;

        [SerializeField]
        private UnityEngine.UI.Image _image;

        private bool _enabled;
        private Sprite _sprite;

        public string ResourcePath
        {
            get
            {
                return _resourcePath;
            }
            set
            {
                if (_resourcePath != value)
                {
                    UnloadSprite();
                    _resourcePath = value;
                    LoadSprite();
                }
            }
        }

        private void UnloadSprite()
        {
            // If the Image shows a sprite other than the one loaded here, that sprite's texture is
            // unloaded too and the Image is cleared.
            if (_image.sprite != _sprite && _image.sprite != null)
            {
                var texture = _image.sprite.texture;
                Resources.UnloadAsset(texture);
                _image.sprite = null;
            }
            if (_sprite != null)
            {
                // The Image is cleared before the loaded sprite's texture is unloaded.
                SetSprite(null);
                Resources.UnloadAsset(_sprite.texture);
                _sprite = null;
            }
        }

        private void LoadSprite()
        {
            // An empty or null path loads nothing.
            if (_enabled && !string.IsNullOrEmpty(_resourcePath))
            {
                _sprite = Resources.Load<Sprite>(_resourcePath);
                SetSprite(_sprite);
            }
        }


        private void SetSprite(Sprite sprite)
        {
            _image.sprite = sprite;
        }


        /// <summary>
        /// Falls back to the Image on this object when none was serialized.
        /// </summary>
        private void Awake()
        {
            if (_image == null)
            {
                _image = GetComponent<UnityEngine.UI.Image>();
            }
        }

        private void OnEnable()
        {
            _enabled = true;
            LoadSprite();
        }
        private void OnDisable()
        {
            _enabled = false;
            UnloadSprite();
        }
        private void OnDestroy()
        {
            UnloadSprite();
        }
    }
}
