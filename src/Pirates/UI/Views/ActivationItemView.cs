/*
 * Shows one chest prize row. It resolves the ItemLevelCount's id to an item record through
 * ItemsMap, then sets the icon, localized name and count text. The three manager properties must
 * be assigned before SetContent. The icon and title are skipped when their manager is null.
 */
using Common.Data;
using Pirates.Managers;
using Records;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace Pirates.UI.Views
{
    public class ActivationItemView : MonoBehaviour
    {
        public ISpriteManager SpriteManager { get; set; }
        public LocalizationManager LocalizationManager { get; set; }
        public ItemsMap ItemsMap { get; set; }

        [SerializeField]
        private Image _icon;
        [SerializeField]
        private Text _title;
        [SerializeField]
        private Text _quantity;

        public void SetContent(ItemLevelCount record)
        {
            if (record == null)
            {
                Debug.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "data is null");
                return;
            }
            // ItemsMap is used without a null check, so it must be set before this call. An
            // unknown id logs and stops before anything is shown.
            var item = ItemsMap.GetItemById(record.id);
            if (item == null)
            {
                Debug.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "data is null");
                return;
            }

            if (_icon && SpriteManager != null)
            {
                _icon.SetSprite(SpriteManager.GetSprite(item.icon));
            }

            if (_title && LocalizationManager != null)
            {
                _title.text = LocalizationManager.Get(item.name);
            }

            if (_quantity)
            {
                // The count is formatted by TextsUtilites.GetCountableText rather than shown as a
                // raw number.
                _quantity.text = TextsUtilites.GetCountableText(record.count);
            }


        }

    }
}
