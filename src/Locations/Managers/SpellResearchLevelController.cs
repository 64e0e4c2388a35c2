/*
 * Research levels for spells, where an unset level reads as 1. The icon comes from the spell's
 * level record, and the time comes from the time-for-action record for changing the spell's level.
 */
using Pirates;
using Pirates.Records;
using Records.Initialization;

namespace Locations.Managers
{
	using Types = Pirates.Types;
	public class SpellResearchLevelController : ResearchLevelController
	{
		[Injection.Inject]
		private SpellRecordMap _spellRecordMap;
		[Injection.Inject]
		private TimeForActionsRecordMap _timeForActionRecordMap;

		public override int GetTime (int id)
		{
			var spellRecordMap = _spellRecordMap;
			SpellRecord record = spellRecordMap.GetById (id);
			int level = GetCheckedLevel (record);
			// Asks with the checked index plus one: a stored level of 2 gives index 3, so level
			// 4's ChangeLevel time is requested.
			TimeForActionRecord timeForActionRecord = _timeForActionRecordMap.GetTimeForAction (record.id, (level + 1),
						Types.GameObjectType.Spell, Types.GameActionType.ChangeLevel);
			return timeForActionRecord.time;
		}

		public override int GetLevel (int id)
		{
			int currentLevel = base.GetLevel (id);
			return currentLevel > 0 ? currentLevel : 1;
		}

		public override string GetResearchIcon (int id)
		{
			var spellRecordMap = _spellRecordMap;
			SpellRecord record = spellRecordMap.GetById (id);
			int level = GetCheckedLevel (record);
			return record.GetLevel (level).prefabShop;
		}

		/// <summary>
		/// Next index, set to MaxLevel - 1 when it would exceed MaxLevel and never below 0. With
		/// MaxLevel 5, a stored 5 gives 6, which becomes 4.
		/// </summary>
		private int GetCheckedLevel (SpellRecord spell)
		{
			int level = GetLevel (spell.id) + 1;
			int maxLevel = spell.MaxLevel;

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

		public override Types.ResearchType GetResearchType ()
		{
			return Types.ResearchType.Spell;
		}
	}
}
