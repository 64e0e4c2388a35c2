/*
 * Lists regions as toggle rows and reports the clicked region's key through its SELECT event.
 * SetContent reuses earlier rows, hides any extras and creates only the missing ones. It then
 * turns the current region's toggle on and scrolls near it, while _ignoreSelect keeps those
 * programmatic changes from raising SELECT. Clicks after that pass the key on once through
 * SelectRegionHandler.
 */
using System;
using System.Collections.Generic;
using Pirates.UI.Views;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace Pirates.UI.Windows.ClanSelectRegionPopup
{
    public class ClanSelectRegionView : BaseWindowView
    {
        [SerializeField] private ToggleGroup _toggleGroup = null;
        [SerializeField] private Transform _listTransform = null;
        [SerializeField] private GameObject _itemPrefab = null;
        [SerializeField] private ScrollRect _scrollRect = null;
        /// <summary>
        /// Holds the last selected or initially current key.
        /// </summary>
        private string _key;

        public event Action<string> SELECT
        {
            add { _selectListener.Add(value); }
            remove { _selectListener.Remove(value); }
        }
        private OneListener<string> _selectListener = new OneListener<string>();
        private List<ClanSelectItem> _list = new List<ClanSelectItem>();
        private bool _ignoreSelect;

        public void SetContent(List<SelectRegionLocalization> regions, string selectText, int currentIndex)
        {
            if (_listTransform == null) return;
            // The current key is recorded only when the index falls inside the list.
            if(regions.Count > currentIndex)
            {
                _key = regions[currentIndex].Key;
            }
            // Setting IsOn below fires the toggle's change event and so the item's SELECT. Without
            // this flag, opening the window would report a selection at once.
            _ignoreSelect = true;
            // Rows beyond the new count are hidden but stay in _list for later reuse.
            for (int i = regions.Count; i < _list.Count; i++)
            {
                _list[i].gameObject.SetActive(false);
            }
            for (int i = 0; i < regions.Count; i++)
            {
                var tmp = regions[i];
                // A new row is subscribed only when it is created, so reused rows are not
                // subscribed again.
                if(i >= _list.Count)
                {
                    var item = Instantiate(_itemPrefab);
                    item.transform.SetParent(_listTransform, false);
                    _list.Add(item.GetComponent<ClanSelectItem>());
                    _list[i].SELECT += SelectRegionHandler;
                }
                _list[i].gameObject.SetActive(true);
                _list[i].SetContent(tmp.Key, tmp.Name, tmp.Icon, _toggleGroup);
            }
            // This indexes the transform's children, which lines up with _list when the container
            // holds only these rows.
            if(currentIndex < _listTransform.childCount)
            {
                _listTransform.GetChild(currentIndex).GetComponent<ClanSelectItem>().IsOn = true;
            }
            if(_scrollRect)
            {
                // Scrolls so the current row sits near view, with 1 being the top. With 20
                // regions, index 10 gives 1 - 7/13.5 ≈ 0.48, index 0 gives about 1.22, which the
                // clamp turns into 1, and values below 0 become 0.
                var newValue = 1 - (currentIndex - 3) / (regions.Count - 6.5f);
                if (newValue < 0) newValue = 0;
                if (newValue > 1) newValue = 1;
                _scrollRect.verticalNormalizedPosition = newValue;
            }
            _ignoreSelect = false;
        }

        /// <summary>
        /// Changes made during SetContent are ignored; real clicks store the key and raise SELECT.
        /// </summary>
        private void SelectRegionHandler(string key)
        {
            if (_ignoreSelect) return;
            _key = key;
            _selectListener.Invoke(_key);
        }
    }
}
