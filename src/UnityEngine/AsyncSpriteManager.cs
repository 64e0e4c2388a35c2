/*
 * Hands out one AsyncSprite per sprite name and picks the texture source behind each. Load lazily
 * creates a hidden GameObject carrying an AsyncMonoBehaviour, which the textures it creates use to
 * run their coroutines, then asks GetTextureProvider for the source. Sprites with a known path
 * share one AsyncSpriteTexture per path. While the provider is not ready and no path exists, each
 * sprite gets its own AsyncSpriteTextureBundleReady; otherwise the shared empty texture is
 * returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace UnityEngine
{
	public class AsyncSpriteManager : IDisposable
	{
		#region Protected fields

		private readonly IAsyncSpriteTextureProvider _provider;
		private readonly AsyncPreloaderData _preloaderData;
        private readonly AsyncSpriteTextureEmpty _empty;
		private GameObject _gameObject;
		private AsyncMonoBehaviour _async;
		/// <summary>
		/// The caches are keyed by sprite name (_sprites, _spriteTextures) and by texture path
		/// (_textures), so two sprites in one atlas share a single _textures entry.
		/// </summary>
		private readonly Dictionary<string, AsyncSprite> _sprites = new Dictionary<string, AsyncSprite>();
		private readonly Dictionary<string, IAsyncSpriteTexture> _textures = new Dictionary<string, IAsyncSpriteTexture>();
		private readonly Dictionary<string, IAsyncSpriteTexture> _spriteTextures = new Dictionary<string, IAsyncSpriteTexture>();

		#endregion

        #region Constructor

        public AsyncSpriteManager(IAsyncSpriteTextureProvider provider, AsyncPreloaderData preloaderData = null)
		{
			_provider = provider;
			_preloaderData = preloaderData;
            _empty = new AsyncSpriteTextureEmpty();
		}

		#endregion

		#region Public

		/// <summary>
		/// Only the path-keyed textures are disposed here; the other two caches are just cleared.
		/// </summary>
		public void Dispose()
		{
			foreach (var provider in _textures.Values)
			{
				provider.Dispose();
			}
			_sprites.Clear();
			_spriteTextures.Clear();
			_textures.Clear();
		}

		public IEnumerable<IAsyncSpriteTexture> LoadedTextures
		{
			get
			{
				// The filter is applied lazily, so each enumeration reflects the IsLoaded values
				// at that moment.
				return _textures.Values.Where(t => t.IsLoaded);
			}
		}

		public AsyncSprite Load(string spriteName)
		{
			if(_gameObject == null)
			{
				_gameObject = new GameObject("AsyncSpriteManager") {hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector};
				_async = _gameObject.AddComponent<AsyncMonoBehaviour>();
			}

			// This lookup runs on every call, but its result is used only when the sprite is new,
			// so a cached sprite keeps its first texture source.
			var textureProvider = GetTextureProvider(spriteName);
			AsyncSprite spriteProvider;
			if(!_sprites.TryGetValue(spriteName, out spriteProvider))
			{
				spriteProvider = new AsyncSprite(textureProvider, spriteName, _preloaderData);
				_sprites[spriteName] = spriteProvider;
			}
			return spriteProvider;
		}

		public IAsyncSpriteTexture GetTextureProvider(string spriteName)
		{
            IAsyncSpriteTexture textureProvider = null;
            var path = _provider.GetTexturePath(spriteName);
			if(!_provider.IsReady && path == null)
			{
				if(!_spriteTextures.TryGetValue(spriteName, out textureProvider))
				{
					textureProvider = new AsyncSpriteTextureBundleReady(_async, _provider, spriteName, this);
					_spriteTextures[spriteName] = textureProvider;
				}
			}
			else
			{
                if (path != null)
                {
					if (!_textures.TryGetValue(path, out textureProvider))
					{
						textureProvider = new AsyncSpriteTexture(_async, path, _provider.GetVersion(spriteName));
						_textures[path] = textureProvider;
					}
                }
                else
                {
                    textureProvider = _empty;
                }
			}
			return textureProvider;
		}

		#endregion
	}
}
