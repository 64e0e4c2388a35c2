/*
 * Supplies buffs from the boosts that the boosts manager lists as active, each looked up in the
 * buff record map under Item by its id and level. GetBuff adds the accepted records into one
 * BuffValue, GetBuffs appends them to a list, and GetRecords yields them lazily. All three walk
 * the boosts and their records in the same order.
 */
using Common.Data;
using Injection;
using Pirates.Records;
using Pirates.Types;
using Pirates.Utilities;
using System.Collections.Generic;
using System.Linq;

namespace Pirates.Managers
{
	public class BuffThingMatcher : BuffMatcher
	{
		public BuffThingMatcher()
		{

		}

		#region Private fields

		#region [Injection]

		[Inject]
		ThingsManager _thingsManager;

		[Inject]
		BoostsManager _boostsManager;

		[Inject]
		BuffRecordMap _buffRecordMap;

		#endregion

		#endregion

		#region Public methods

		public override BuffValue GetBuff(IBuffMatch match)
		{
			BuffValue result = new BuffValue();
			var activeBoosts = _boostsManager.ActiveBoosts;
			// The count is read once at loop start; an empty boost list gives the default
			// BuffValue.
			for (int i = activeBoosts.Count, j = 0; j < i; j++)
			{
				BoostItem thing = activeBoosts[j];
				// A boost with no records for this instant flag gives null and is skipped.
				BuffRecord[] buffRecords = _buffRecordMap.GetBuffs(GameObjectType.Item, thing.id, thing.level, match.Instant);
				if (buffRecords != null)
				{
					for (int m = buffRecords.Length, n = 0; n < m; n++)
					{
						BuffRecord buffRecord = buffRecords[n];
						if (match.Match(buffRecord))
						{
							BuffValue.Add(ref result, buffRecord);
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Appends to the caller's list when one is given and creates a new one only on null;
		/// existing entries stay.
		/// </summary>
		public override List<BuffRecord> GetBuffs(IBuffMatch match, List<BuffRecord> result = null)
		{
			if (result == null)
			{
				result = new List<BuffRecord>();
			}
			var activeBoosts = _boostsManager.ActiveBoosts;
			for (int i = activeBoosts.Count, j = 0; j < i; j++)
			{
				BoostItem thing = activeBoosts[j];
				BuffRecord[] buffRecords = _buffRecordMap.GetBuffs(GameObjectType.Item, thing.id, thing.level, match.Instant);
				if (buffRecords != null)
				{
					for (int m = buffRecords.Length, n = 0; n < m; n++)
					{
						BuffRecord buffRecord = buffRecords[n];
						if (match.Match(buffRecord))
						{
							result.Add(buffRecord);
						}
					}
				}
			}
			return result;
		}

		#endregion

		private IEnumerable<BuffRecord> GetRecords(IBuffMatch match)
		{
			foreach (BoostItem item in _boostsManager.ActiveBoosts)
			{
				BuffRecord[] records = _buffRecordMap.GetBuffs(GameObjectType.Item, item.id, item.level, match.Instant);
				if (records != null)
				{
					foreach (BuffRecord record in records)
					{
						if (match.Match(record))
						{
							yield return record;
						}
					}
				}
			}
		}
	}
}
