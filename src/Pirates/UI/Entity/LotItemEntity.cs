/*
 * Plain data for one item inside a shop lot, copied onto the screen by LotItemView.SetContent.
 */
using System;
using UnityEngine;
using Common.Data;

namespace Pirates.UI.Entity
{
	public class LotItemEntity
	{
		public Int32 ItemId;

		public ItemLevelCount ItemLevelCount;

		public AsyncSprite Sprite;

		public AsyncSprite BackgroundSprite;

		public String ItemName;

		public String Count;

		public String Value;
	}
}
