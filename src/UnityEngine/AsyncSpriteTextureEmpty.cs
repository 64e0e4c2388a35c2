/*
 * Acts as a texture that has finished in failure. Its state properties are constants, Get yields
 * null for any name, and Loaded and Unloaded are never raised. A user therefore learns its state
 * by reading IsLoaded right after Retain, as AsyncImage does, which leads straight to Show with a
 * null sprite.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// The texture of a sprite name that no atlas holds: it counts as loaded with an error and
    /// gives no sprite.
    /// </summary>
    public class AsyncSpriteTextureEmpty : IAsyncSpriteTexture
    {
        /// <summary>
        /// Only bookkeeping: retaining or releasing changes RefsCount and Refs, never the load
        /// state.
        /// </summary>
        private readonly HashSet<AsyncSprite> _refs = new HashSet<AsyncSprite>();

        public event Action<IAsyncSpriteTexture> Loaded;
        public event Action<IAsyncSpriteTexture> Unloaded;

        public bool IsLoaded
        {
            get { return true; }
        }

        public bool IsError
        {
            get { return true; }
        }

        public bool IsLoading
        {
            get { return false; }
        }

        public float Progress
        {
            get { return 1f; }
        }

        public string TexturePath
        {
            get { return null; }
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
            return null;
        }

        public void Release(AsyncSprite asyncSprite, bool unload)
        {
            _refs.Remove(asyncSprite);
        }

        public void Retain(AsyncSprite asyncSprite)
        {
            _refs.Add(asyncSprite);
        }

        /// <summary>
        /// Unload leaves the refs in place; only Dispose clears them.
        /// </summary>
        public void Unload()
        {
        }

        public void Dispose()
        {
            _refs.Clear();
        }
    }
}
