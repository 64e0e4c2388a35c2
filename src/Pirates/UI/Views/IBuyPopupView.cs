/*
 * Contract for a buy popup view: OnApply and OnBuy events, SetData from a BuyPopupEntity, Dispose,
 * and settable texts, sprites and visibility flags for the apply and buy containers and two
 * notices.
 */
using System;
using UnityEngine.UI;
using Pirates.UI.Entity;
using UnityEngine;

namespace Pirates.UI.Views
{
	public interface IBuyPopupView 
	{
		event Action OnApply;
		event Action OnBuy;
		
		void SetData(BuyPopupEntity entity);
		void Dispose();

		string DescriptionText { get; set; }
        string CountTitleText { get; set; }
        string CountText { get; set; }

        /// <summary>
        /// Icon and ButtonIcon have setters only, so callers cannot read back the sprite they
        /// assigned.
        /// </summary>
        AsyncSprite Icon { set; }
		AsyncSprite ButtonIcon { set; }

        string ApplyButtonText { get; set; }
        string BuyButtonText { get; set; }

        bool ApplyContainerEnable { get; set; }
        bool BuyContainerEnable { get; set; }
        bool ShowNotAvaibleText { get; set; }
        bool ShowChangeText { get; set; }

        string NotAvaibleText { get; set; }
        string ChangeText { get; set; }
	}
}
