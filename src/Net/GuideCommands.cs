/*
 * Marks a guide as claimed. If that call moves the guide from unclaimed to claimed, the items from
 * the guide's record are added to the user storage and ThingsManager is refreshed with them.
 */
using Pirates;
using Pirates.Managers;
using Pirates.Records;
using Pirates.UI;
using Common.Data;

namespace Net
{
	public class GuideClaimedCommand : INetCommand<GuideClaimed>
	{
		[Injection.Inject]
		private GuideManager _guideManager;

		[Injection.Inject]
		private ItemManager _itemManager;

		[Injection.Inject]
		private ThingsManager _thingsManager;

		[Injection.Inject]
		private GuideRecordMap _guideRecordMap;

		public void Execute(GuideClaimed data)
		{
			// oldClamed is true when the guide was not claimed before this message. Together with
			// the check after Claimed, a repeat message grants nothing: a second message for id 5
			// finds the guide already claimed and skips the items.
			var oldClamed = !_guideManager.IsClaimed(data.id);

            _guideManager.Claimed(data.id);

            if (oldClamed && _guideManager.IsClaimed(data.id))
            {
                var guideRecord = _guideRecordMap.Get(data.id);

                // A guide id with no record is still marked claimed, but it adds no items.
                if (guideRecord != null)
                {
                    foreach (var itemLevelCount in guideRecord.items)
                    {
                        _itemManager.UserStorage.IncreaseItemValue(itemLevelCount);
                    }

                    _thingsManager.UpdateUserItems(guideRecord.items);
                }
            }
		}
	}

	public class GuideClaimed
	{
		public int id;
	}
}
