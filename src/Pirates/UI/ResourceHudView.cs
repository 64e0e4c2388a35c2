/*
 * Holds the HUD's six resource slots, keyed by the integer value of the Static resource type.
 * Initialize fills the map with each serialized item view and its sprite name, initialises every
 * view with its key and sprite, and subscribes to its click. Those clicks are re-raised through
 * ON_RESOURCE_CLICK with the resource id. Lookups by id go through Collection, AddResourceItem and
 * UpdateItemValue.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

using Utilities;

namespace Pirates.UI
{
	public class ResourceHudView : MonoBehaviour
	{
        public event Action<int> ON_RESOURCE_CLICK
        {
            add {_onResourceButtonClick.Add(value);}
            remove {_onResourceButtonClick.Remove(value);}
        }

        /// <summary>
        /// Pairs a slot view with the name of the sprite loaded for it. Inside this class, Tuple
        /// means this type, not System.Tuple.
        /// </summary>
        public class Tuple
        {
            public ResourceItemView View;
            public string Icon;
        }
		
		[SerializeField]
		private ResourceItemView _resourceItemViewPrefab;
        [SerializeField]
        private ResourceItemView _gems;
        [SerializeField]
        private ResourceItemView _food;
        [SerializeField]
        private ResourceItemView _wood;
        [SerializeField]
        private ResourceItemView _iron;
        [SerializeField]
        private ResourceItemView _stone;
        [SerializeField]
        private ResourceItemView _gold;

        private readonly OneListener<int> _onResourceButtonClick = new OneListener<int>();

        private Dictionary<int, Tuple> _collection = new Dictionary<int, Tuple>(); 
        public Dictionary<int, Tuple> Collection { get { return _collection; } }

        /// <summary>
        /// Must run only once per view: Dictionary.Add throws for a key that is already present, so
        /// a second call fails on the first entry.
        /// </summary>
        public void Initialize(ISpriteManager spriteManager)
        {
            _collection.Add((int)global::Types.Static.Premium, new Tuple() { View = _gems, Icon = "icon_hud_resource_crystal" });
            _collection.Add((int)global::Types.Static.Food, new Tuple() { View = _food, Icon = "icon_hud_resource_food" });
            _collection.Add((int)global::Types.Static.Wood, new Tuple() { View = _wood, Icon = "icon_hud_resource_wood" });
            _collection.Add((int)global::Types.Static.Iron, new Tuple() { View = _iron, Icon = "icon_hud_resource_iron" });
            _collection.Add((int)global::Types.Static.Stone, new Tuple() { View = _stone, Icon = "icon_hud_resource_stone" });
            _collection.Add((int)global::Types.Static.Gold, new Tuple() { View = _gold, Icon = "icon_hud_resource_gold" });
            foreach (var item in _collection)
            {
                item.Value.View.Initialize(item.Key, spriteManager.GetSprite(item.Value.Icon));
                item.Value.View.ON_RESOURCE_CLICK += OnResourceClick;
            }
        }

        /// <summary>
        /// Creates nothing. It returns the existing view for a known id and null otherwise, so
        /// callers must check for null.
        /// </summary>
        public ResourceItemView AddResourceItem(int id)
        {
            Tuple tuple;
            if(_collection.TryGetValue(id, out tuple))
            {
                return tuple.View;
            }
            return null;
        }

        /// <summary>
        /// Ids without a slot, and slots without a view, are ignored.
        /// </summary>
        public void UpdateItemValue(int id, string value)
        {
            Tuple tuple;
            if(_collection.TryGetValue(id, out tuple))
            {
                if(tuple != null && tuple.View != null)
                {
                    tuple.View.SetResourceValue(value);
                }
            }
        }

        private void OnResourceClick(int resourceId)
        {
            _onResourceButtonClick.Invoke(resourceId);
        }
	}
}
