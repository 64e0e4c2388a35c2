/*
 * Disposable texture handle that loads asynchronously, reports loading, error and progress status,
 * hands out sprites by name, and takes AsyncSprite holders through Retain and Release alongside
 * Refs and RefsCount.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public interface IAsyncSpriteTexture : IDisposable
	{
		event System.Action<IAsyncSpriteTexture> Loaded;
		event System.Action<IAsyncSpriteTexture> Unloaded;

		bool IsLoaded { get; }
		bool IsError { get; }
		bool IsLoading { get; }
		float Progress { get; }

		string TexturePath { get; }
		int RefsCount { get; }
		IEnumerable<AsyncSprite> Refs { get; }

		Sprite Get(string spriteName);
		void Release(AsyncSprite asyncSprite, bool unload);
		void Retain(AsyncSprite asyncSprite);
		void Unload();
	}
}
