/*
 * Loads one texture atlas on demand and keeps it while any AsyncSprite holds a reference. Retain
 * adds a holder and starts a coroutine on the given provider. The coroutine reads an
 * AsyncTextureAtlasSettings from an asset bundle when the path is an http or https URL, and from
 * Resources otherwise. SetComplete then indexes its sprites by name and raises Loaded. When
 * Release drops the last holder, the asset is unloaded after a 0.1 second delay; a new Retain
 * cancels that delay, so brief reuse does not reload.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace UnityEngine
{
	public class AsyncSpriteTexture : IDisposable, IAsyncSpriteTexture
	{
		/// <summary>
		/// This counter is shared across all instances, and the first instance gets id 1.
		/// </summary>
		private static int instances = 0;
		private readonly ICoroutineProvider _coroutineProvider;
		private readonly string _atlasPath;
		private readonly int _version;
		private readonly HashSet<AsyncSprite> _refs = new HashSet<AsyncSprite>();
		private readonly Dictionary<string, Sprite> _sprites = new Dictionary<string, Sprite>();
		private Coroutine _loadCoroutine;
		private Coroutine _unloadCoroutine;
		private float _progress;
		/// <summary>
		/// It is set once a load has begun and cleared on unload; StopLoad only unloads while it is
		/// non-null.
		/// </summary>
		private object _request;
		private AsyncTextureAtlasSettings _settins;
		private AssetBundle _bundle;
		private int _instanceId;
		private WWW _bundleRequest;
		/// <summary>
		/// It becomes true once _bundleRequest has finished; an unfinished request is kept across
		/// unloads and reused by the next LoadBundle.
		/// </summary>
		private bool _bundleRequestDone;

		#region Constructor

		public AsyncSpriteTexture(ICoroutineProvider coroutineProvider, string atlasPath, int version)
		{
			_instanceId = ++instances;
			_coroutineProvider = coroutineProvider;
			_atlasPath = atlasPath;
			_version = version;
		}

		#endregion

		#region Events

		public event Action<IAsyncSpriteTexture> Loaded;
		public event Action<IAsyncSpriteTexture> Unloaded;
		
		#endregion

		#region Public Properties

		public string TexturePath { get { return _atlasPath; } }
		public bool IsLoaded { get; private set; }
		public bool IsError { get; private set; }
		public bool IsLoading { get; private set; }
		public int RefsCount { get { return _refs.Count; } }
		public IEnumerable<AsyncSprite> Refs { get { return _refs; } }
		public float Progress { get { return _progress; } }

		#endregion

		#region Public Methods

		/// <summary>
		/// With unload false, the last holder can leave and the atlas stays loaded.
		/// </summary>
		public void Release(AsyncSprite sprite, bool unload = true)
		{
			_refs.Remove(sprite);

			if(_refs.Count == 0)
			{
			    StopLoad(unload);
			}
		}

		public void Retain(AsyncSprite sprite)
		{
			_refs.Add(sprite);
			StartLoad();
		}

		public Sprite Get(string spriteName)
		{
			Sprite sprite;
			_sprites.TryGetValue(spriteName, out sprite);
			return sprite;
		}

		public void Dispose()
		{
			StopUnloadAsync();
			UnloadAssetSync();
		}

		public void Unload()
		{
			UnloadAsset();
		}

		#endregion

		#region Protected Methods

		protected virtual void OnLoaded()
		{
			if(Loaded != null)
			{
				Loaded(this);
			}
		}

		protected virtual void OnUnload()
		{
			if(Unloaded != null)
			{
				Unloaded(this);
			}
		}

		#endregion

		#region Private Methods

		private void StartLoad()
		{
			StopUnloadAsync();
			// IsError is never reset anywhere in this class, so after a failed load, later Retain
			// calls start nothing.
			if(!IsLoading && !IsLoaded && !IsError)
			{
				IsLoading = true;
                if (_loadCoroutine != null)
                {
					_coroutineProvider.StopCoroutine(_loadCoroutine);
                }
				_loadCoroutine = _coroutineProvider.StartCoroutine(LoadAsync());
			}
		}

		private void StopLoad(bool unload)
		{
		    if(_request != null && unload)
			{
				UnloadAsset();
			}
		}

		private void CheckRefs()
		{
			if(_refs.Count == 0)
			{
				StopLoad(true);
			}
		}

		private void UnloadAsset()
		{
            // Atlases flagged DonNotUnload stay resident however many holders remain.
            if(_settins != null && _settins.DonNotUnload)
                return;
            
            StopUnloadAsync();
            // Without a live coroutine runner, the unload happens immediately instead of after the
            // delay.
            if(_coroutineProvider == null || _coroutineProvider.Disposed)
            {
                UnloadAssetSync();
            }
            else
            {
                _unloadCoroutine = _coroutineProvider.StartCoroutine(UnloadAssetAsync());
            }
        }

        private void StopUnloadAsync()
        {
            if (_unloadCoroutine != null)
            {
                if(_coroutineProvider != null && !_coroutineProvider.Disposed)
                {
                    _coroutineProvider.StopCoroutine(_unloadCoroutine);
                }
                _unloadCoroutine = null;
            }
        }

		private IEnumerator UnloadAssetAsync()
		{
			yield return new WaitForSeconds(0.1f);
			
			UnloadAssetSync();
        }

        private void UnloadAssetSync()
		{
            // Unloaded fires before the sprite table is cleared, so its handlers can still call
            // Get.
            OnUnload();
            IsLoaded = false;
            IsLoading = false;
            _request = null;
            if(_loadCoroutine != null && !IsNullOrDestroyed(_coroutineProvider)) {
                _coroutineProvider.StopCoroutine(_loadCoroutine);
            }
			DisposeSprites();
			// Atlases loaded from Resources release their texture directly; bundle atlases release
			// everything through Unload(true) below.
			if(_settins != null && _bundle == null)
			{
				Resources.UnloadAsset(_settins.Texture2D);
			}
			_settins = null;
			if(_bundle != null)
			{
				_bundle.Unload(true);
				_bundle = null;
			}
			if(_bundleRequest != null && _bundleRequestDone) {
				_bundleRequest.Dispose();
				_bundleRequest = null;
				_bundleRequestDone = false;
			}
		}

		private bool IsNullOrDestroyed(object obj)
		{
			// A destroyed Unity object compares equal to null through its overridden Equals, even
			// though the reference itself is not null.
			return ReferenceEquals(obj, null) || obj.Equals(null);
		}

		#endregion

		#region Loading Methods

		private IEnumerator LoadAsync()
		{
			// This cancels a pending delayed unload before reading starts.
			StopUnloadAsync();
			IEnumerator enumerator = IsUrl(_atlasPath) ? LoadBundle() : LoadResource();
			while(enumerator.MoveNext())
			{
				yield return enumerator.Current;
			}
		}

        private bool IsUrl(string value)
        {
            return value.StartsWith("http://") || value.StartsWith("https://");
        }

		private IEnumerator LoadResource()
		{
			ResourceRequest request = Resources.LoadAsync<AsyncTextureAtlasSettings>(_atlasPath);
			_request = request;
			while(!request.isDone)
			{
				// IsLoading goes false when an unload runs mid-load; the coroutine then stops
				// without calling SetComplete.
				if(!IsLoading)
				{
					yield break;
				}
				_progress = request.progress;
				yield return null;
			}
            if(request.asset == null)
            {
                IsError = true;
            }
			SetComplete(request.asset);
		}

		private IEnumerator LoadBundle()
		{
			if(_bundle == null && _settins == null)
			{
				object asset = null;
				var request = _bundleRequest ?? WWW.LoadFromCacheOrDownload(_atlasPath, _version);
				_request = request;
				_bundleRequest = request;
				while(!request.isDone)
				{
					// The download fills progress from 0 to 0.5 and the asset read fills it from
					// 0.5 to 1. For example, download progress 0.6 reports 0.3, and asset progress
					// 0.4 reports 0.7.
					_progress = request.progress / 2;
					yield return null;
				}
				_bundleRequestDone = true;
				_bundle = request.assetBundle;
				if(!IsLoading)
				{
					// An unload during the download ends the load here, and CheckRefs unloads
					// again if no holder remains.
					CheckRefs();
					yield break;
				}
				if(string.IsNullOrEmpty(request.error) && _bundle != null)
				{
					var uri = new Uri(_atlasPath);
					// The asset inside the bundle is named after the URL's file, so a path ending
					// in atlases/ui.bundle loads the asset ui.
					string fileName = Path.GetFileNameWithoutExtension(uri.LocalPath);
					AssetBundleRequest assetRequest = _bundle.LoadAssetAsync<AsyncTextureAtlasSettings>(fileName);
					_request = assetRequest;
					while(!assetRequest.isDone)
					{
						if(!IsLoading)
						{
							CheckRefs();
							yield break;
						}
						_progress = 0.5f + assetRequest.progress / 2;
						yield return null;
					}
                    if(assetRequest.asset == null)
                    {
                        IsError = true;
                    }
                    else
                    {
                        asset = assetRequest.asset;
                    }
				}
				else
				{
					IsError = true;
				}
				SetComplete(asset);
			}
		}

		#endregion

		#region Private Methods

		private void DisposeSprites()
		{
			_sprites.Clear();
		}

		private void SetComplete(object asset)
		{
            if(_loadCoroutine != null) {
				_coroutineProvider.StopCoroutine(_loadCoroutine);
			}
			IsLoaded = true;
			IsLoading = false;
			// IsLoaded becomes true even when the asset is missing; IsError tells the two cases
			// apart.
			_settins = asset as AsyncTextureAtlasSettings;
			
			DisposeSprites();
			
			if(_settins == null)
			{
                IsError = true;
                Debug.LogError("ATLAS SETTINGS NULL: " + _atlasPath);
			}
			else
			{
				foreach(Sprite sprite in _settins.Sprites)
				{
					// Sprites that share a name overwrite each other, so the last one is kept.
					_sprites[sprite.name] = sprite;
				}
				if(_settins.Rects != null)
				{
					foreach(AsyncNamedRect rect in _settins.Rects)
					{
                        // Each rect is registered by name through the static SpriteTrimHelper.
                        SpriteTrimHelper.SetRect(rect.name, new Rect { x = rect.x, y = rect.y, width = rect.width, height = rect.height });
					}
				}
                OnLoaded();
			}
		}

		#endregion
	}
}
