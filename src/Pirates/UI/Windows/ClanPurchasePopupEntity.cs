/*
 * Plain holder of the texts, sprites and numbers passed to ClanPurchasePopupView.SetContent; Price
 * and TotalPoints arrive preformatted, while Count and MaxCount drive the slider and the field.
 */
using UnityEngine;

namespace Pirates.UI.Windows
{
    public class ClanPurchasePopupEntity
    {
        public AsyncSprite Icon;

        public string Name;

        public string Description;

        public string CountTitle;

        public int Count;

        public string MaxTitle;

        public int MaxCount;

        public string PriceTitle;

        public string Price;

        public string TotalPoints;

        public AsyncSprite ResourceIcon;

        public string Buy;

        public string Cancel;

    }
}
