/*
 * Data for one HUD notification: its type, item info, icon, title, description and a list of
 * resources. ResourceItem describes one entry of that list. Both derive from OverrodeOperator, and
 * the views test them with the ! operator before use.
 */
using UnityEngine;

namespace Pirates.UI.HudNotification.Data
{
	public class HudMessage : OverrodeOperator
    {   
        public NotificationType Type { get; set; }
        public Common.Data.IdLevelCount ItemInfo { get; set; }
        public AsyncSprite Icon { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public ResourceItem[] Resources { get; set; }

        public override string ToString()
        {
            // Resources appears here as the array object itself, not as its elements.
            return string.Format("[HudMessage: Type={0}, ItemInfo={1}, Icon={2}, Title={3}, Description={4}, Resources={5}]", Type, ItemInfo, Icon, Title, Description, Resources);
        }
    }

    public class ResourceItem : OverrodeOperator
    {
        public int Id { get; set; }
        public int Level { get; set; }

        public AsyncSprite Icon { get; set; }
        public string Name { get; set; }
        public int Quantity { get; set; }
    }
}
