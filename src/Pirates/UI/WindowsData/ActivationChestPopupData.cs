/*
 * Window data for the single-chest popup: the item record, given at construction, and a
 * localization key for the title, set separately.
 */
using Common.Data;
using Pirates.Managers;
using Records.Initialization;

namespace Pirates.UI.WindowsData
{
    public class ActivationChestPopupData : WindowData
    {
        public ActivationChestPopupData(ItemRecord Item)
        {
            this.Item = Item;
        }

        public ItemRecord Item;
        public string TitleKey { get; set; }
    }

}
