/*
 * Builds a CodeGenAsyncSpriteTextureProvider on a thread-pool thread, and until that finishes
 * every path lookup returns null. The lock guards the hand-off of the reference between that
 * thread and callers. It reports ready immediately and version 0 for every name.
 */
using System.Threading;
using UnityEngine;

namespace Pirates
{
	public class AsyncSpriteTextureProviderWrapper : IAsyncSpriteTextureProvider
	{
		private IAsyncSpriteTextureProvider _provider;
		private readonly object _locker = new object();

		public AsyncSpriteTextureProviderWrapper()
		{
			ThreadPool.QueueUserWorkItem(item => 
			{
				lock(_locker)
				{
					_provider = new CodeGenAsyncSpriteTextureProvider();
				}
			});

		}

		public string GetTexturePath(string spriteName)
		{
			lock(_locker)
			{
				if(_provider != null)
				{
					return _provider.GetTexturePath(spriteName);
				}
				return null;
			}

		}

		public bool IsReady
		{
			get
			{
				return true;
			}
		}

		public bool IsBundle(string spriteName)
		{
			return GetTexturePath(spriteName) == null;
		}

		public int GetVersion(string spriteName)
		{
			return 0;
		}
	}
}
