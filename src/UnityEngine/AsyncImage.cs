/*
 * Ties a sprite's load lifetime to the component's enabled state. OnEnable, and a Sprite
 * assignment while active, retain the sprite; OnDisable, OnDestroy and any reassignment release
 * it. The _retained flag pairs each retain with exactly one release. While retained, the component
 * listens to the texture's Loaded event, and Show answers it by stopping the preloader and putting
 * the sprite on the graphic.
 */
namespace UnityEngine
{
    /// <summary>
    /// Shows an AsyncSprite on the Image or ImageOverride of its object. While enabled it retains
    /// the sprite, so the atlas loads, and plays the sprite's preloader until the atlas is in.
    /// </summary>
    public class AsyncImage : MonoBehaviour
    {
        private AsyncSprite _sprite;
        /// <summary>
        /// True between a RetainSprite and its ReleaseSprite, so OnDisable followed by OnDestroy
        /// releases only once, and a second OnEnable does not retain twice.
        /// </summary>
        private bool _retained;
        private AsyncImagePreloader _preloader;

        public AsyncSprite Sprite
        {
            get { return _sprite; }
            set
            {
                // Assigning the sprite already held returns here, so it neither drops the
                // reference nor restarts the preloader.
                if (_sprite == value)
                {
                    return;
                }
                ReleaseSprite();
                _sprite = value;
                // A null sprite clears the graphic at once; a non-null one given to an inactive
                // component waits for OnEnable to be retained.
                if (_sprite == null)
                {
                    AsyncImageUtils.SetSprite(AsyncImageUtils.GetGraphic(gameObject), (Sprite)null);
                }
                else if (isActiveAndEnabled)
                {
                    RetainSprite();
                }
            }
        }

        private void OnEnable()
        {
            RetainSprite();
        }

        private void OnDisable()
        {
            ReleaseSprite();
        }

        private void OnDestroy()
        {
            ReleaseSprite();
        }

        private void RetainSprite()
        {
            if (_sprite == null || _retained)
            {
                return;
            }
            _retained = true;
            // Subscribing before Retain means a Loaded raised from inside Retain still reaches
            // OnTextureLoaded.
            _sprite.Texture.Loaded += OnTextureLoaded;
            _sprite.Retain();
            if (_sprite.Texture.IsLoaded)
            {
                Show();
            }
            else
            {
                PlayPreloader();
            }
        }

        private void ReleaseSprite()
        {
            if (!_retained)
            {
                return;
            }
            _retained = false;
            _sprite.Texture.Loaded -= OnTextureLoaded;
            StopPreloader();
            _sprite.Release();
        }

        private void OnTextureLoaded(IAsyncSpriteTexture texture)
        {
            if (_retained)
            {
                Show();
            }
        }

        private void Show()
        {
            StopPreloader();
            AsyncImageUtils.SetSprite(AsyncImageUtils.GetGraphic(gameObject), _sprite.Sprite);
        }

        private void PlayPreloader()
        {
            AsyncPreloaderData data = _sprite.PreloaderData;
            AsyncImageUtils.GetPreloader(ref _preloader, gameObject, data != null && data.HasData);
            if (_preloader != null)
            {
                _preloader.Play(data);
            }
        }

        private void StopPreloader()
        {
            if (_preloader != null)
            {
                _preloader.Stop();
            }
        }
    }
}
