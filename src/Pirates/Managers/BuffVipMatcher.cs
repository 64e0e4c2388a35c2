/*
 * Supplies buffs from the player's VIP status while it is active, looked up under Premium with the
 * VIP type cast to int as the record id and the VIP level as the record level. When VIP is
 * inactive, every method yields nothing.
 */
using Injection;
using Pirates.Records;
using Pirates.Types;
using System.Collections.Generic;

namespace Pirates.Managers
{
	public class BuffVipMatcher : BuffMatcher
	{
		public BuffVipMatcher()
		{
		}
		#region Private fields

		#region [Injection]

		[Inject]
		VIPManager _vipManager;

		[Inject]
		BuffRecordMap _buffRecordMap;

		#endregion

		#endregion

		#region Public methods

		public override BuffValue GetBuff(IBuffMatch match)
		{
			BuffValue result = new BuffValue();
			// An inactive VIP skips the lookup entirely, so the default BuffValue is returned.
			if (_vipManager.IsActive)
			{
				BuffRecord[] buffRecords = _buffRecordMap.GetBuffs(GameObjectType.Premium, (int)_vipManager.VIPType, _vipManager.Level, match.Instant);
				if (buffRecords != null)
				{
					for (int i = buffRecords.Length, j = 0; j < i; j++)
					{
						BuffRecord buffRecord = buffRecords[j];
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
		/// Same lookup as GetBuff, appending accepted records to the given list, or to a new one
		/// when result is null.
		/// </summary>
		public override List<BuffRecord> GetBuffs(IBuffMatch match, List<BuffRecord> result = null)
		{
			if (result == null)
			{
				result = new List<BuffRecord>();
			}
			if (_vipManager.IsActive)
			{
				BuffRecord[] buffRecords = _buffRecordMap.GetBuffs(GameObjectType.Premium, (int)_vipManager.VIPType, _vipManager.Level, match.Instant);
				if (buffRecords != null)
				{
					for (int i = buffRecords.Length, j = 0; j < i; j++)
					{
						BuffRecord buffRecord = buffRecords[j];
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

		/// <summary>
		/// Lazy form; IsActive is read when enumeration starts, not when this method is called.
		/// </summary>
		private IEnumerable<BuffRecord> GetRecords(IBuffMatch match)
		{
			if (_vipManager.IsActive)
			{
				BuffRecord[] records = _buffRecordMap.GetBuffs(GameObjectType.Premium, (int)_vipManager.VIPType, _vipManager.Level, match.Instant);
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
