/*
 * Display data for a timed shop lot, held as ready-to-show strings and sprites instead of raw
 * numbers. Only RemainingTime and PurchaseId are numeric; the rest is text. A chest section is
 * described by the HasChest flag and the Chest fields, and the Items list holds per-item entries.
 */
using System;
using UnityEngine;
using UI.Windows.ShopGems;
using Common.Data;
using System.Collections.Generic;

namespace Pirates.UI.Entity
{
	public class TimeLotEntity : LotEntity
	{
		public System.Int32 PurchaseId;

		public System.Int32 RemainingTime;

		public String Time;

		public String Title;
		
		public String TimeTitle;

		public AsyncSprite Icon;

		public AsyncSprite Background;

		public String BaseGems;

		public String BasePrice;

		public String Price;

		public String BuyText;

		public String AsGift;

		public String Benefit;

		public String TotalGems;

		public String Percent;

		public String GoldPresent;
		
		public String BonusTitle;

		public String BonusValue;

		public String DescriptionBonus;
		
		public String DescriptionValueGems;
		
		public String DescriptionValueItems;

		public String DescriptionBonus2;

		public bool HasChest;
		
		public ItemLevelCount ChestItem;
		
		public AsyncSprite ChestIcon;
		
		public String ChestName;

		public String ChestDetail;

		public String ChestCount;
		
		/// <summary>
		/// Each entry has the shape LotItemView.SetContent takes.
		/// </summary>
		public List<LotItemEntity> Items;

		public String ShowAll;
	}
}
