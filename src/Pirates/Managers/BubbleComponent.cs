/*
 * Holds the menu entries a scene object offers when its bubble menu opens, keyed by id; each entry
 * pairs a button label with a callback that BubbleManager runs when that button is clicked.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pirates.Managers
{
    public class BubbleComponent : MonoBehaviour
    {
        private Dictionary<string, BubbleItem> _collection = new Dictionary<string, BubbleItem>();

        public Dictionary<string, BubbleItem> Collection
        {
            get
            {
                return _collection;
            }
        }

        /// <summary>
        /// Keys are unique: adding an item with an existing id replaces the earlier entry, so the
        /// last add wins.
        /// </summary>
        public void AddBubbleItem(BubbleItem item)
        {
            if (!_collection.ContainsKey(item.Id))
            {
                _collection.Add(item.Id, item);
            }
            else
            {
                _collection[item.Id] = item;
            }
        }

        /// <summary>
        /// Removes by the item's id, so whatever entry is stored under that id goes, not only this
        /// instance; unknown ids are ignored.
        /// </summary>
        public void RemoveBubbleItem(BubbleItem item)
        {
            if (_collection.ContainsKey(item.Id))
            {
                _collection.Remove(item.Id);
            }
        }

        public void RemoveBubbleItem(string id)
        {
            if (_collection.ContainsKey(id))
            {
                _collection.Remove(id);
            }
        }
    }

    public class BubbleItem
    {
        /// <summary>
        /// Callback with no arguments, run by BubbleManager when the matching button is clicked.
        /// </summary>
        public delegate void BubbleItemClickCallback();

        private string _id;
        private string _buttonText;
        private BubbleItemClickCallback _clickCallback;

        public BubbleItem(string id, string buttonText, BubbleItemClickCallback clickCallback)
        {
            _id = id;
            _buttonText = buttonText;
            _clickCallback = clickCallback;
        }

        public string Id
        {
            get
            {
                return _id;
            }
        }

        public string ButtonText
        {
            get
            {
                return _buttonText;
            }
        }

        public BubbleItemClickCallback ClickCallback
        {
            get
            {
                return _clickCallback;
            }
        }
    }
}
