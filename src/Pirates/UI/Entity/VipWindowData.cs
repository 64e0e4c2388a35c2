/*
 * Window data for the VIP window, adding only a gold-purchase popup flag.
 */
using Common.Data;

using Pirates;
using Pirates.Managers;

namespace Pirates.UI.Entity
{
	public class VipWindowData : WindowData
	{
		public VipWindowData () : base()
		{
		}

		public bool ShowBuyGoldPopUp
		{
			get;
			set;
		}
	}
}
