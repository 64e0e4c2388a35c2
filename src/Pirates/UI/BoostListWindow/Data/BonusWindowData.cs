/*
 * Holds plain data for a boost list window: BoostListData wraps a list of BoostItemDescription
 * entries, and each entry pairs a boost type's icon, texts and quantity with its active boost,
 * that boost's icon and description, and a preformatted time string. Items stays null until a
 * caller assigns it.
 */
using Pirates.Managers;
using System.Collections.Generic;
using UnityEngine;

namespace Pirates.UI.BoostListWindow.Data
{
    public class BoostListData : WindowData
    {
        public BoostListData()
        {

        }

        public List<BoostItemDescription> Items { get; set; }
    }

    public class BoostItemDescription
    {
        public BoostItemDescription()
        {

        }

        public AsyncSprite Icon { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public int Quantity { get; set; }
        public string BoostType { get; set; }
        public BoostItem ActiveBoost { get; set; }
        public AsyncSprite ActiveIcon { get; set; }
        public string ActiveDescription { get; set; }
        public string FormatedTime { get; set; }
    }
}
