/*
 * Holds the string labels the VIP mediators read for button and section text, plus the row data
 * for one VIP bonus entry.
 */
using UnityEngine;


using Types;
using Pirates.UI.Entity;

namespace Pirates.UI.Entity
{
	public class VipEntitys : OverrodeOperator
	{
		#region Properties
		public VipEntitys () : base()
		{
		}

		public string Title
		{
			get;
			set;
		}
		
		public string VipDescription
		{
			get;
			set;
		}

		public string Max
		{
			get;
			set;
		}
		
		public string VipLevelUp
		{
			get;
			set;
		}
		
		public string VipActivate
		{
			get;
			set;
		}
		
		public string VipExtend
		{
			get;
			set;
		}
		
		public string VipGold
		{
			get;
			set;
		}
		
		public string VipSessionCurrent
		{
			get;
			set;
		}
		
		public string Day
		{
			get;
			set;
		}

		public string VipSessionNextEnter
		{
			get;
			set;
		}

		public string Points
		{
			get;
			set;
		}
		
		public string VipSessionActivate
		{
			get;
			set;
		}
		
		public string VipActiveBns
		{
			get;
			set;
		}
		
		public string VipDescriptionBuy
		{
			get;
			set;
		}

		public string VipGoldBuy
		{
			get;
			set;
		}
		public string ActivateGoldVip
		{
			get;
			set;
		}
		public string SilverVipLevel
		{
			get;
			set;
		}
		#endregion
	}

	/// <summary>
	/// One bonus row, applied by VIPBonusItem.SetContent: showCheckImage shows the check mark
	/// directly, hideBottonLine is inverted before it drives the divider line, and icon is
	/// reassigned only when it differs from the current sprite.
	/// </summary>
	public class VIPBonusItemEntity
	{
		public int id;
		
		public string name;

		public string value;

		public bool showCheckImage;

		public bool hideBottonLine;

		public AsyncSprite icon;
	}
}
