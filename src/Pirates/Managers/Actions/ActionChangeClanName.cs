/*
 * Renames the clan by spending one CLAN_RENAME item, queueing a purchase of it first when the
 * user's storage has none. The new name is sent to the server, along with the consumed item, only
 * after the whole chain succeeds.
 */
using Common.Data;
using Injection;
using Net;
using Pirates.Types;
using Pirates.UI;

namespace Pirates.Managers.Actions
{
	public class ActionChangeClanName : ActionBase
	{
		[Inject]
		private ItemManager _itemManager;
		[Inject]
		private ServerRequest _serverRequest;
		
		private string _clanName;

		public ActionChangeClanName(string clanName)
		{
			_clanName = clanName;
		}

	    public override bool Do()
	    {
			int countChangeName = _itemManager.UserStorage.GetItemValue((int)ItemId.CLAN_RENAME, 1);
			// A count of zero or below means the item has to be bought before it can be decreased.
			if (countChangeName <= 0)
			{
				AddAction(new ActionBuyItem((int)ItemId.CLAN_RENAME, 1, 0));
			}
			AddAction(new DecreaseResources((int)ItemId.CLAN_RENAME, 1, (int)ResourceType.Gems));
			
			return true;
	    }

		protected override void SuccessCompleteHandler()
		{
			_serverRequest.changeClanName(_clanName, new ItemLevelCount((int)ItemId.CLAN_RENAME, 1, 1));
		}
	}
}
