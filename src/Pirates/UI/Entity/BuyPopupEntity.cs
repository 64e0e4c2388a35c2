/*
 * Holds the texts, icons, flags, callbacks, cost and PathWindow for a popup as settable properties
 * on top of WindowData; only the constructor sets a default, and nothing here reads or checks the
 * values.
 */
using System;
using UnityEngine;
using Pirates.Managers;

namespace Pirates.UI.Entity
{
	public class BuyPopupEntity : WindowData
	{
		public BuyPopupEntity()
		{
			// Starts at -1 rather than the int default 0, so a 0 set by a caller can be told apart
			// from a value never set.
			AdditionParam = -1;
		}

		public string TitleText { get; set; }
		public string DescriptionText { get; set; }

		public string CountTitleText { get; set; }
		public string CountText { get; set; }

		public AsyncSprite Icon { get; set; }
		public AsyncSprite ButtonIcon { get; set; }

		public string ApplyButtonText { get; set; }
		public string BuyButtonText { get; set; }

		public global::Types.ItemActionType TargetAction {get; set;}

		public bool ApplyContainerEnable { get; set; }
		public bool BuyContainerEnable { get; set; }
		public bool ShowNotAvaible { get; set; }
		public bool ShowChange { get; set; }

		public string NotAvaibleText { get; set; }
		public string ChangeText { get; set; }

		public Action OnComplete { get; set; }
		public Action OnBuyGemsStart { get; set; }

		public int AdditionParam { get; set; }
		
		public int CostValue { get; set; }
		
		public PathWindow PathWindow {get; set;}

		public string NominalText { get; set; }
	}
}
