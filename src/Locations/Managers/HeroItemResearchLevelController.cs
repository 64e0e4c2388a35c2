/*
 * Research levels for hero items, where an unset level reads as 1 and the time and icon come from
 * the item's level record at the next level's index.
 */
using Pirates;
using Pirates.Records;
using Records.Initialization;

namespace Locations.Managers
{
	using Types = Pirates.Types;
	public class HeroItemResearchLevelController : ResearchLevelController
	{
		[Injection.Inject]
		private UnitItemRecordMap _unitItemRecordMap;

		public override int GetTime (int id)
		{
			var unitItemRecordMap = _unitItemRecordMap;
			var record = unitItemRecordMap.GetById (id);
			int level = GetCheckedLevel (record);
			return record.GetLevel (level).researchTime;
		}

		public override int GetLevel (int id)
		{
			int currentLevel = base.GetLevel (id);
			return currentLevel > 0 ? currentLevel : 1;
		}

		public override void LevelUp (int id)
		{
			base.LevelUp (id);
		}

		public override void Start (int id)
		{
		}

		public override void Finish (int id)
		{
			base.Finish (id);
		}

		public override string GetResearchIcon (int id)
		{
			var unitItemRecordMap = _unitItemRecordMap;
			var record = unitItemRecordMap.GetById (id);
			int level = GetCheckedLevel (record);
			return record.GetLevel (level).prefab;
		}

		/// <summary>
		/// Next level's index, capped to the last record. A stored level of 3 gives 4; if there are
		/// 3 levels that exceeds the count and becomes 2; with no levels it becomes 0.
		/// </summary>
		private int GetCheckedLevel (UnitItemRecord heroItem)
		{
			int level = GetLevel (heroItem.id) + 1;
			int count = heroItem.GetLevelCount;

			if (level > count)
			{
				level = count - 1;
				if (level < 0)
				{
					level = 0;
				}
			}

			return level;
		}

		public override Types.ResearchType GetResearchType ()
		{
			return Types.ResearchType.HeroItem;
		}
	}
}
