/*
 * Plain data holder the avatar window mediator fills in GetData and the view reads in SetData:
 * avatar sprites, localized button texts, item cost, owned quantity and the selected avatar index.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pirates.UI.Entity
{
	public class HeroAvatarEntity
	{
		/// <summary>
		/// Keys are positions in the profile's UserIcons list; the view shows only item views whose
		/// Id is a key here.
		/// </summary>
		public readonly Dictionary<int, AsyncSprite> Images = new Dictionary<int, AsyncSprite>();
		public readonly Dictionary<int, AsyncSprite> TitleImages = new Dictionary<int, AsyncSprite>();

		public string Title { get; set; }
		public AsyncSprite HeroAvatarIcon { get; set; }
		public string AvaibleText { get; set; }
		public string NotAvaible { get; set; }
		public string ApplyText { get; set; }
		public string BuyAndUse { get; set; }
		public string ChangeText { get; set; }
		public string EditText { get; set; }
		public int CrystallCost { get; set; }
		public int AvaibleQuantity { get; set; }
		public string ItemDescription { get; set; }
		public AsyncSprite ItemIcon { get; set; }
		public int SelectedIndex { get; internal set; }
		public string HeroName { get; set; }
	}
}
