/*
 * Wraps a texture that is resolved later. Until the provider reports ready, retained sprites only
 * collect in _refs, and a coroutine polls once per frame. Resolve then fetches the manager's
 * texture for the sprite name, subscribes to its events and retains each collected sprite on it.
 * After that, Retain and Release go straight through, and Loaded and Unloaded re-raise the inner
 * texture's events with this wrapper as the argument, so listeners such as AsyncImage keep one
 * object to subscribe to.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Stands for a sprite's texture while the texture provider is not ready yet. Once the
    /// provider is ready it takes the real texture from the manager and hands every retained
    /// sprite, call and event on to it.
    /// </summary>
    public class AsyncSpriteTextureBundleReady : IAsyncSpriteTexture
    {
        private readonly ICoroutineProvider _coroutineProvider;
        private readonly IAsyncSpriteTextureProvider _provider;
        private readonly string _spriteName;
        private readonly AsyncSpriteManager _manager;
        /// <summary>
        /// Holds every retained sprite both before and after resolving, so RefsCount and Refs stay
        /// right either way; a sprite retained twice is counted once here.
        /// </summary>
        private readonly HashSet<AsyncSprite> _refs = new HashSet<AsyncSprite>();
        private IAsyncSpriteTexture _texture;
        /// <summary>
        /// Non-null only while WaitForProvider runs, which keeps Retain from starting a second
        /// poll.
        /// </summary>
        private Coroutine _waitCoroutine;

        public AsyncSpriteTextureBundleReady(AsyncMonoBehaviour coroutineProvider, IAsyncSpriteTextureProvider provider, string spriteName, AsyncSpriteManager manager)
        {
            _coroutineProvider = coroutineProvider;
            _provider = provider;
            _spriteName = spriteName;
            _manager = manager;
        }

        public event Action<IAsyncSpriteTexture> Loaded;
        public event Action<IAsyncSpriteTexture> Unloaded;

        public bool IsLoaded
        {
            get { return _texture != null && _texture.IsLoaded; }
        }

        public bool IsError
        {
            get { return _texture != null && _texture.IsError; }
        }

        public bool IsLoading
        {
            // Before resolving, the wrapper counts as loading while any sprite is retained, since
            // a retain is what starts the wait.
            get { return _texture == null ? _refs.Count > 0 : _texture.IsLoading; }
        }

        public float Progress
        {
            get { return _texture == null ? 0f : _texture.Progress; }
        }

        public string TexturePath
        {
            get { return _texture == null ? null : _texture.TexturePath; }
        }

        public int RefsCount
        {
            get { return _refs.Count; }
        }

        public IEnumerable<AsyncSprite> Refs
        {
            get { return _refs; }
        }

        public Sprite Get(string spriteName)
        {
            return _texture == null ? null : _texture.Get(spriteName);
        }

        public void Retain(AsyncSprite asyncSprite)
        {
            _refs.Add(asyncSprite);
            if (_texture != null)
            {
                _texture.Retain(asyncSprite);
            }
            else if (_provider.IsReady)
            {
                Resolve();
            }
            else if (_waitCoroutine == null && _coroutineProvider != null && !_coroutineProvider.Disposed)
            {
                _waitCoroutine = _coroutineProvider.StartCoroutine(WaitForProvider());
            }
        }

        public void Release(AsyncSprite asyncSprite, bool unload)
        {
            // Before resolving, a release only forgets the sprite, and unload has no effect
            // because there is no texture yet.
            _refs.Remove(asyncSprite);
            if (_texture != null)
            {
                _texture.Release(asyncSprite, unload);
            }
        }

        public void Unload()
        {
            if (_texture != null)
            {
                _texture.Unload();
            }
        }

        public void Dispose()
        {
            if (_waitCoroutine != null && _coroutineProvider != null && !_coroutineProvider.Disposed)
            {
                _coroutineProvider.StopCoroutine(_waitCoroutine);
            }
            _waitCoroutine = null;
            if (_texture != null)
            {
                _texture.Loaded -= OnLoaded;
                _texture.Unloaded -= OnUnloaded;
            }
            _refs.Clear();
        }

        private IEnumerator WaitForProvider()
        {
            while (!_provider.IsReady)
            {
                yield return null;
            }
            // Cleared before Resolve, so the state shows no running wait once the texture is set.
            _waitCoroutine = null;
            Resolve();
        }

        private void Resolve()
        {
            _texture = _manager.GetTextureProvider(_spriteName);
            _texture.Loaded += OnLoaded;
            _texture.Unloaded += OnUnloaded;
            // A sprite retained before resolving reaches the real texture through this loop; one
            // retained afterwards reaches it through Retain.
            foreach (AsyncSprite sprite in _refs)
            {
                _texture.Retain(sprite);
            }
            // A texture that was already loaded raises no Loaded of its own.
            if (_texture.IsLoaded)
            {
                OnLoaded(_texture);
            }
        }

        private void OnLoaded(IAsyncSpriteTexture texture)
        {
            if (Loaded != null)
            {
                // Raised with this wrapper rather than the inner texture, so a handler that reads
                // the sender's IsLoaded or Get sees the wrapper.
                Loaded(this);
            }
        }

        private void OnUnloaded(IAsyncSpriteTexture texture)
        {
            if (Unloaded != null)
            {
                Unloaded(this);
            }
        }
    }
}
