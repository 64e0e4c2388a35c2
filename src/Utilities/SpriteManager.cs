/*
 * Finds sprites by name in the serialized sprites array, building a name-keyed dictionary on first
 * use. Every lookup calls Initailize first, so sprites must be assigned before any lookup. Misses
 * fall back to the sprite named "icon_shutka".
 */
using System.Collections.Generic;
using Injection;
using Pirates.Managers;
using UnityEngine;
using UnityEngine.Events;

namespace Utilities
{
    [System.Serializable]
    public class SpriteManager : MonoBehaviour
    {
        private Dictionary<string, Sprite> _dictionary;

        public Texture2D[] atlases;
        public Sprite[] sprites;

        /// <summary>
        /// A null or unknown name returns the "icon_shutka" sprite, which is itself null if no
        /// sprite has that name.
        /// </summary>
        public Sprite GetSprite(string spriteName)
        {
            Initailize();
            if (spriteName == null)
            {
                return defaultSprite;
            }
            Sprite sprite;
            _dictionary.TryGetValue(spriteName, out sprite);
            return sprite ? sprite : defaultSprite;
        }

        private Sprite _defaultSprite;
        private Sprite defaultSprite
        {
            get
            {
                Initailize();
                // Cached once found; while it is missing, every access looks it up again.
                if (!_defaultSprite)
                {
                    _dictionary.TryGetValue("icon_shutka", out _defaultSprite);
                }
                return _defaultSprite;
            }
        }

        /// <summary>
        /// A null name returns null, but an unknown name goes to GetSprite(defaultName), so an
        /// unknown default still ends at "icon_shutka".
        /// </summary>
        public Sprite GetSprite(string spriteName, string defaultName)
        {
            Initailize();
            if (spriteName == null)
            {
                return null;
            }
            Sprite sprite;
            _dictionary.TryGetValue(spriteName, out sprite);
            if (sprite == null)
            {
                return GetSprite(defaultName);
            }
            return sprite;
        }

        public Sprite GetSprite(string spriteName, bool returnNull)
        {
            Initailize();
            if (spriteName == null)
            {
                return null;
            }
            Sprite sprite;
            _dictionary.TryGetValue(spriteName, out sprite);
            // With returnNull false, an unknown name goes to the one-argument overload, which
            // returns the "icon_shutka" sprite.
            if (sprite == null && !returnNull)
            {
                return GetSprite(spriteName);
            }
            return sprite;
        }

        public bool Contains(string spriteName)
        {
            Initailize();
            // A null name makes ContainsKey throw ArgumentNullException.
            return _dictionary.ContainsKey(spriteName);
        }

        private void Initailize()
        {
            if (_dictionary == null)
            {
                // Built only once, so later changes to sprites are not seen. Null entries are
                // skipped. Two sprites with the same name make Add throw ArgumentException,
                // leaving the dictionary part-filled with no later rebuild.
                _dictionary = new Dictionary<string, Sprite>(sprites.Length);
                foreach (var item in sprites)
                {
                    if (item != null)
                    {
                        _dictionary.Add(item.name, item);
                    }
                }
            }
        }
    }
}
