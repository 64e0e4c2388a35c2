/*
 * Window data for the multi-item chest popup: the parent item record used for the title and the
 * items listed as rows. The parameterless constructor leaves both null, and the view rejects that
 * until Items is assigned.
 */
using Common.Data;
using Pirates.Managers;
using Records.Initialization;

namespace Pirates.UI.WindowsData
{
    public class ActivationGroupChestsData : WindowData
    {
        public ActivationGroupChestsData() { }

        public ActivationGroupChestsData(ItemRecord Parent, ItemLevelCount[] Items)
        {
            this.Parent = Parent;
            this.Items = Items;
        }

        public ItemRecord Parent;
        public ItemLevelCount[] Items;
    }
}
