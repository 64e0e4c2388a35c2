/*
 * Mutable struct of display values for a player base on the map: strings, AsyncSprite icons, a
 * Point and bool flags. As a value type, assigning it copies every field, so edits to a copy never
 * reach the original.
 */
using UnityEngine;

namespace Pirates.UI.Mediators
{
	public struct MapPlayerBaseEntity
	{
		public string 			Title;
		public string 			Desctiption;
		public AsyncSprite 		Icon;
		public Point 			Coords;
		public string 			Level;
		public string 			SubTitle;
		public bool 			IsSubTitle;
		
		public string 			UserName;
		public AsyncSprite 		UserIcon;
		public string 			UserClanTitle;
		public string 			UserClanName;
		public string 			Power;
		public bool 			IsFavourite;
		public bool 			IsFavouriteAvailable;
		
		/// <summary>
		/// Each button entry is only a string; the struct holds no handlers.
		/// </summary>
		public string 			MyButton;
		public string 			ClanReinForcementButton;
		public string 			ClanHelpButton;
		public string 			EnemyAttackButton;
		public string 			EnemyAutoAttackButton;
		public string 			EnemySpyButton;
		public string 			EnemyStormButton;
		
		public string			PowerTitle;
		public bool				IsUserServer;
	}
}
