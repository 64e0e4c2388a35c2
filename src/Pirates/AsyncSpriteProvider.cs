/*
 * Combines two texture-path sources. The resource-side wrapper is asked first and the
 * scheduler-driven bundle provider second, so a name known to both resolves to the resource path.
 * Readiness and versions come only from the bundle side. A sprite counts as bundled whenever the
 * resource side has no path for it.
 */
using Tasks;
using UnityEngine;

namespace Pirates
{
	public class AsyncSpriteProvider : IAsyncSpriteTextureProvider
	{
		private readonly IAsyncSpriteTextureProvider _resourceProvider;
		private readonly IAsyncSpriteTextureProvider _bundleProvider;
		private ITaskScheduler _scheduler;

		public AsyncSpriteProvider(ITaskScheduler scheduler)
		{
			_scheduler = scheduler;
			_resourceProvider = new AsyncSpriteTextureProviderWrapper();
			_bundleProvider = new BundleSpriteTextureProvider(scheduler);
		}



		public string GetTexturePath(string spriteName)
		{
			var result = _resourceProvider.GetTexturePath(spriteName);
			if (result != null)
			{
				return result;
			}
			result = _bundleProvider.GetTexturePath(spriteName);
			if (result != null)
			{
				return result;
			}
			return null;
		}

		public bool IsReady
		{
			get
			{
				return _bundleProvider.IsReady;
			}
		}

		public bool IsBundle(string spriteName)
		{
			return _resourceProvider.GetTexturePath(spriteName) == null;
		}

		public int GetVersion(string spriteName)
		{
			return _bundleProvider.GetVersion(spriteName);
		}
	}
}
