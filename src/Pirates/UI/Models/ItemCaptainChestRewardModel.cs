/*
 * Observable model for one captain-chest reward cell, pairing the item data with the icon, nominal
 * label and count label shown by the cell view.
 */
using Common.Data;
using Core;
using UnityEngine;

namespace Pirates.UI.Models
{
    public sealed class ItemCaptainChestRewardModel : Observable
    {
        public ItemCaptainChestRewardModel()
        {
        }

        public ItemLevelCount Item { get; set; }
        public AsyncSprite Icon { get; internal set; }
        public string NominalName { get; internal set; }
        public string ObjectsCountName { get; internal set; }
    }
}
