/*
 * Plain data holder that LotDetailesMediator fills in one pass and hands to the view. It carries
 * the lot's prices, gem figures, featured chest and remaining item rows, mostly as text that is
 * already formatted.
 */
using Common.Data;
using System.Collections.Generic;
using UnityEngine;

namespace Pirates.UI.Entity
{
	public class LotDetailesEntity
	{
		public int PurchaseId;
		/// <summary>
		/// SetData sets this to 0. The countdown itself is drawn straight to the view on each tick.
		/// </summary>
		public int RemainingTime;

		public int LotId;
		public string Title;
		public string TimeTitle;

		public AsyncSprite Icon;
        public AsyncSprite Background;
		
		public string BaseGems;
		public string BasePrice;
		public string Price;

		public string BuyText;
		public string Benefit;
		public string TotalGems;
		public string Percent;

        public string DescriptionBonus;
        public string DescriptionValueGems;
        public string DescriptionValueItems;
        public string DescriptionBonus2;
		public string BonusTitle;
		public string BonusValue;

		public bool HasChest;
		/// <summary>
		/// This is only filled when HasChest is true. Its count is the count of that entry in the
		/// lot.
		/// </summary>
		public ItemLevelCount ChestItem;
		public AsyncSprite ChestIcon;
		public string ChestName;
        public string ChestDetail;
        public string ChestTime;
		public string ChestCount;

		public List<ItemDetailEntity> Items;
	}
}
