/*
 * Carries the one ItemLevelCount a received-reward window shows. It is set in the constructor and
 * can only be read afterwards. Null is accepted, and the mediator then leaves the item fields of
 * the view unset.
 */
using Common.Data;
using Pirates.Managers;
using Records;
using Utilities;

namespace Pirates.UI.WindowsData
{
    public class ReceivedRewardWindowData : WindowData
    {
        private ItemLevelCount _itemData;
        
        public ReceivedRewardWindowData(ItemLevelCount itemData)
        {
           _itemData = itemData; 
        }

        public ItemLevelCount ItemData
        {
            get
            {
                return _itemData;
            }
        }
    }
}
