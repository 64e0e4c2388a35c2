/*
 * Changes the clan icon by spending one E_GERB item, buying it first when the user holds none. Do
 * queues the optional purchase and then the item decrease, in that order. When the chain succeeds,
 * the icon is set locally on the player info and sent to the server together with the spent item.
 */
using Common.Data;
using Injection;
using Net;
using Pirates.Types;
using Pirates.UI;

namespace Pirates.Managers.Actions
{
	public class ActionChangeClanGerb : ActionBase
	{
		[Inject]
		private ServerRequest _serverRequest;
		[Inject]
		private ItemManager _itemManager;
		[Inject]
		private PlayerInfo _playerInfo;

		private string _icon;

		public ActionChangeClanGerb(string icon)
		{
			_icon = icon;
		}

	    public override bool Do()
	    {
			int countChangeGerb = _itemManager.UserStorage.GetItemValue((int)ItemId.E_GERB, 1);
			if (countChangeGerb <= 0)
			{
				AddAction(new ActionBuyItem((int)ItemId.E_GERB, 1, 0));
			}
			AddAction(new DecreaseResources((int)ItemId.E_GERB, 1, (int)ResourceType.Gems));
			
			return true;
	    }

		protected override void SuccessCompleteHandler()
		{
			_playerInfo.ClanIcon = _icon;
			_serverRequest.changeClanIcon(_icon, new ItemLevelCount((int)ItemId.E_GERB, 1));
		}
	}
}
