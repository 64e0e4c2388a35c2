/*
 * Gives sprites by name in two ways: async loads through the injected AsyncSpriteManager, and sync
 * lookups through a SpriteManager loaded from Resources. On the async path, null or empty names
 * become "icon_shutka".
 */
using Injection;
using UnityEngine;
using Pirates;
using Pirates.Managers;
using UnityEngine.Events;
using Utilities;

namespace Utilities
{
    public class SpriteManagerProvider : ISpriteManager
    {
        [Inject]
        private AsyncSpriteManager _asyncSpriteManager;

        private SpriteManager _spriteManager;

        public AsyncSprite GetSprite(string spriteName)
        {
            spriteName = string.IsNullOrEmpty(spriteName) ? "icon_shutka" : spriteName;
            return GetAsyncSprite(spriteName);
        }

        public AsyncSprite GetSprite(string spriteName, string defaultName)
        {
            // If both names are empty, GetAsyncSprite replaces them with "icon_shutka".
            spriteName = string.IsNullOrEmpty(spriteName) ? defaultName : spriteName;
            return GetAsyncSprite(spriteName);
        }

        public AsyncSprite GetSprite(string spriteName, bool returnNull)
        {
            // returnNull only matters for empty names; a non-empty unknown name still goes to
            // Load.
            if (string.IsNullOrEmpty(spriteName))
            {
                return returnNull ? null : GetAsyncSprite("icon_shutka");
            }
            return GetAsyncSprite(spriteName);
        }

        public AsyncSprite GetAsyncSprite(string spriteName)
        {
            spriteName = string.IsNullOrEmpty(spriteName) ? "icon_shutka" : spriteName;
            return _asyncSpriteManager.Load(spriteName);
        }

        public Sprite GetSyncSprite(string spriteName, bool returnNull)
        {
            // Names are passed on unchanged, and SpriteManager returns null for a null name.
            return Manager.GetSprite(spriteName, returnNull);
        }

        private SpriteManager Manager
        {
            get
            {
                if (_spriteManager == null)
                {
                    // Loads the component on the prefab asset without instantiating it. A failed
                    // load leaves the field null, and the next access tries again.
                    _spriteManager = Resources.Load<SpriteManager>("SpriteManager");
                }
                return _spriteManager;
            }
        }
    }
}
