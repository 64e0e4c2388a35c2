/*
 * Builds the multi-item chest popup. SetContent rejects empty data, destroys any rows from an
 * earlier call, and sets the title and description. It then adds one ActivationItemView per
 * non-null item. The localization, sprite and item managers are set on this view from outside and
 * copied onto each row, which needs them to look up and show its item.
 */
using System.Collections.Generic;
using Common.Data;
using Pirates.Managers;
using Pirates.UI.WindowsData;
using Records;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace Pirates.UI.Views
{
    public class ActivationGroupChestsPopupView : BaseWindowView
    {
        /// <summary>
        /// Assigned by the mediator before SetContent. A null manager turns off the parts that need
        /// it here, and is passed on to each row as it is.
        /// </summary>
        public LocalizationManager LocalizationManager { get; set; }
        public ISpriteManager SpriteManager { get; set; }
        public ItemsMap ItemsMap { get; set; }

        [SerializeField]
        private GameObject _itemWrapper;
        [SerializeField]
        private Text _description;
        [SerializeField]
        private ActivationItemView _itemPrefab;

        private List<ActivationItemView> _items = new List<ActivationItemView>();

        public void SetContent(ActivationGroupChestsData data)
        {
            if (data == null || data.Items == null || data.Items.Length == 0)
            {
                Debug.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "data is null");
                return;
            }

            // Clearing here lets SetContent be called repeatedly without stacking rows.
            ClearContent();

            if (data.Parent != null && _title && LocalizationManager != null)
            {
                _title.text = LocalizationManager.Get(data.Parent.name);
            }

            if (_description && LocalizationManager != null)
            {
                // The description is the localized "chest_prize_multiple" text with the item count
                // appended in angle brackets, for example "<3>" for three items.
                _description.text = LocalizationManager.Get("chest_prize_multiple") + $"<{data.Items.Length}>";
            }

            if (data.Items == null || data.Items.Length == 0)
            {
                Debug.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "items data is null");
                return;
            }
            foreach (var item in data.Items)
            {
                if (item == null)
                    continue;
                AddItem(item);
            }


        }

        private void AddItem(ItemLevelCount data)
        {
            if (data == null)
            {
                Debug.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "data is null");
                return;
            }

            var temp = GetObj(_itemPrefab);
            if (temp == null)
            {
                Debug.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "item is null");

                return;
            }
            // The row is tracked as soon as it exists, so ClearContent can destroy it even though
            // its content is filled afterwards.
            _items.Add(temp);
            temp.gameObject.SetParent(_itemWrapper);
            temp.gameObject.SetActive(true);
            temp.transform.localScale = Vector3.one;
            // Managers are copied onto the row before its SetContent, which reads them
            // immediately.
            temp.SpriteManager = SpriteManager;
            temp.LocalizationManager = LocalizationManager;
            temp.ItemsMap = ItemsMap;
            temp.SetContent(data);
        }

        /// <summary>
        /// Destroys every tracked row's GameObject and empties the list, so the wrapper holds no
        /// rows from this view.
        /// </summary>
        void ClearContent()
        {
            foreach (var item in _items)
            {
                if (item == null)
                    continue;
                // The whole row GameObject is destroyed and removed from the wrapper.
                PullObj(item.gameObject);
            }

            _items.Clear();
        }

        private T GetObj<T>(T prefab) where T : UnityEngine.Object
        {
            return Instantiate(prefab);
        }

        private void PullObj<T>(T obj) where T : UnityEngine.Object
        {
            DestroyImmediate(obj);
        }
    }
}
