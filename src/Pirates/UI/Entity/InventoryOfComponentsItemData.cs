/*
 * A plain data record for one cell of the component inventory.
 * InventoryOfComponentsMediator.SetTabContent fills one for each stored item and passes the array
 * to the view.
 */
using UnityEngine;

namespace Pirates.UI.Entity
{
    public class InventoryOfComponentsItemData 
    {
        public int Id;
        public int Type;
        public string Name;
        public int Count;
        public AsyncSprite Icon;
        public int Level { get; set; }
        public AsyncSprite Background { get; set; }
        public Color GlowColor { get; set; }
    }
}
