/*
 * Display data for one gem lot row, read by BaseLotPlaceholder.SetContent; PurchaseId is what the
 * row reports when clicked.
 */
using System;
using UnityEngine;
using UI.Windows.ShopGems;

namespace Pirates.UI.Windows.ShopGems.Placeholders
{
	public class BaseLotEntity : global::UI.Windows.ShopGems.LotEntity
	{
		public String Gems;
		
		public String BonusGems;
		
		public String Price;
		
		public AsyncSprite Icon;
		
		public String BuyLocal;

		public String BestOfferLocal;
		
		public Int32 PurchaseId;
	}
}
