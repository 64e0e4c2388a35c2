/*
 * Plain data for one display row: an icon, a name, a description, a count label and a background
 * flag.
 */
using UnityEngine;

namespace Pirates.UI.Entity
{
    public class ItemDetailEntity
    {
        public int Id;
        public bool IsChest;
        public AsyncSprite Icon;
        public string Name;
        public string Description;
        public string Count;
        public bool BackgroundActive;
    }
}
