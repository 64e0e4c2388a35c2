/*
 * Research levels for units, where an unset level reads as 1. The icon comes from the unit's level
 * info, and the time comes from the time-for-action record for producing the unit.
 */
using Pirates;
using Pirates.Records;
using Pirates.Types;
using Records.Initialization;

namespace Locations.Managers
{
	public class UnitResearchLevelController : ResearchLevelController
	{
		[Injection.Inject]
		private UnitRecordMap _unitRecordMap;
		[Injection.Inject]
		private TimeForActionsRecordMap _timeForActionRecordMap;

		public override int GetTime (int id)
		{
			var unitRecordMap = _unitRecordMap;
			UnitRecord record = unitRecordMap.GetById (id);
			int level = GetCheckedLevel (record);
			// Asks with the checked index plus one: a stored level of 1 gives index 2, so level
			// 3's Produce time is requested.
			TimeForActionRecord timeForActionRecord = _timeForActionRecordMap.GetTimeForAction (record.id, (level + 1), GameObjectType.Unit, GameActionType.Produce);

			return timeForActionRecord.time;
		}

		public override int GetLevel (int id)
		{
			int currentLevel = base.GetLevel (id);
			return currentLevel > 0 ? currentLevel : 1;
		}


		public override string GetResearchIcon (int id)
		{
			var unitRecordMap = _unitRecordMap;
			UnitRecord record = unitRecordMap.GetById (id);
			int level = GetCheckedLevel (record);
			return record.GetLevelInfo (level).prefabInfo;
		}

		/// <summary>
		/// Same capping as the spell controller: a stored 4 with MaxLevel 4 gives 5, which is
		/// capped to 3.
		/// </summary>
		private int GetCheckedLevel (UnitRecord unit)
		{
			int level = GetLevel (unit.id) + 1;
			int maxLevel = unit.MaxLevel;

			if (level > maxLevel)
			{
				level = maxLevel - 1;
				if (level < 0)
				{
					level = 0;
				}
			}

			return level;
		}

		public override ResearchType GetResearchType ()
		{
			return ResearchType.Unit;
		}
	}
}
