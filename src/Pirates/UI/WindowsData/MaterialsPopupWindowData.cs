/*
 * Settings for the materials popup: each Show flag toggles a button and its description,
 * BuyTitleLabel titles the chest purchase window, and WindowId with WindowData is handed on in a
 * PathWindow when chests or quests are opened.
 */
using Pirates.Managers;

namespace Pirates.UI.WindowsData
{
	public class MaterialsPopupWindowData : WindowData
	{
		public WindowId WindowId { get; set; }
		public WindowData WindowData { get; set; }

		public string TitleLabel { get; set; }
		public string BuyTitleLabel { get; set; }
		public string ChestsButtonText { get; set; }
		public string QuestsButtonText { get; set; }
		public string CloseButtonText { get; set; }
		public string ChestsDescription { get; set; }
		public string QuestsDescription { get; set; }
		public bool ShowQuests { get; set; }
		public bool ShowChests { get; set; }

		public global::Types.ItemTypes Type { get; set; }
	}
}
