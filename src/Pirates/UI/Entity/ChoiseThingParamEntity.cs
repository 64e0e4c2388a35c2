/*
 * Immutable parameter row made of a key label, an optional value text and an optional icon, all
 * set only through the constructor.
 */
using UnityEngine;

namespace Pirates.UI.Entity {
    public class ChoiseThingParamEntity {
        private string _key;
        private string _text;
        private AsyncSprite _iconSprite;

        /// <summary>
        /// Text and icon default to null, which label-only rows such as the set name rely on.
        /// </summary>
        public ChoiseThingParamEntity(string key, string text = null, AsyncSprite iconSprite = null) {
            _key = key;
            _text = text;
            _iconSprite = iconSprite;
        }

        public string Key {
            get { return _key; }
        }

        public string Text {
            get { return _text; }
        }

        public AsyncSprite IconSprite {
            get { return _iconSprite; }
        }
    }
}
