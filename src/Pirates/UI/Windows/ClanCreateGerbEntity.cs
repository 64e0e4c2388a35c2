/*
 * Plain holder of display strings, edit flags, a price string and an asynchronously loaded item
 * icon for a window; it has no behavior.
 */
using UnityEngine;

namespace Pirates.UI.Windows
{

	public class ClanCreateGerbEntity
	{
		public string BackgroundText;
		public string RodText;
		public string SymbolText;
		public string SaveText;
		public bool IsEdit;
		public string ItemDescription;
		public string HaveTitle;
		public string HaveCount;
		public string BuyAndUse;
		public string Apply;
		public string Price;
		public AsyncSprite ItemIcon;
		public bool HasObjectForEdit;
		public string FinalView;
	}

}
