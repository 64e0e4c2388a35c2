/*
 * Supplies buffs from the cards the card manager holds as active, looked up under Researcher with
 * each card's id and level. Records are cached in two lists, one instant and one non-instant. The
 * cache is built on the first query and rebuilt whenever the card manager reports a change, a
 * research or a reset. Queries only filter the chosen cache through the match.
 */
using Injection;
using Pirates.Records;
using Pirates.Types;
using System.Collections.Generic;
using Utilities;

namespace Pirates.Managers
{
	public class BuffResearchMatcher : BuffMatcher
	{
		public BuffResearchMatcher()
		{

		}

		[Inject]
		CardManager _cardManager;

		[Inject]
		BuffRecordMap _buffRecordMap;

		#region Public methods

		public override BuffValue GetBuff(IBuffMatch match)
		{
			BuffValue result = new BuffValue();
			InitializeCache();
			// Instant matches read only the instant cache and all others only the regular one.
			IEnumerable<BuffRecord> records = (match.Instant ? EnumerablePool.Enumerator<BuffRecord>(_cacheInstantRecords) : EnumerablePool.Enumerator<BuffRecord>(_cacheRecords));
			foreach (BuffRecord buffRecord in records)
			{
				if (match.Match(buffRecord))
				{
					BuffValue.Add(ref result, buffRecord);
				}
			}
			return result;
		}

		public override List<BuffRecord> GetBuffs(IBuffMatch match, List<BuffRecord> result = null)
		{
			if (result == null)
			{
				result = new List<BuffRecord>();
			}
			InitializeCache();
			IEnumerable<BuffRecord> records = (match.Instant ? EnumerablePool.Enumerator<BuffRecord>(_cacheInstantRecords) : EnumerablePool.Enumerator<BuffRecord>(_cacheRecords));
			foreach (BuffRecord buffRecord in records)
			{
				if (match.Match(buffRecord))
				{
					result.Add(buffRecord);
				}
			}
			return result;
		}

		#endregion

		#region Private methods

		/// <summary>
		/// The flag limits the enumerator creation and the three event subscriptions to a single
		/// time per matcher.
		/// </summary>
		void InitializeCache()
		{
			if (!_hasValue)
			{
				_hasValue = true;
				_enumerator = new IntDictionary<int>.Enumerator(_cardManager.GetActiveCards);
				_cardManager.OnChange += CalculateCache;
				_cardManager.OnResearch += OnResearch;
				_cardManager.OnReset += CalculateCache;
				_enumerator.Reset();
				CalculateCache();
			}
		}

		void OnResearch(int id, bool isSkill)
		{
			CalculateCache();
		}

		/// <summary>
		/// Clears both lists and refills them from every active card, asking the record map twice
		/// per card, once for each instant flag; a card with no records in one set adds nothing to
		/// that list.
		/// </summary>
		void CalculateCache()
		{
			_cacheRecords.Clear();
			_cacheInstantRecords.Clear();
			_enumerator.Reset();
			while (_enumerator.MoveNext())
			{
				KeyValuePair<int, int> card = _enumerator.Current;

				BuffRecord[] buffRecords;

				buffRecords = _buffRecordMap.GetBuffs(GameObjectType.Researcher, card.Key, card.Value, false);
				if (buffRecords != null)
				{
					_cacheRecords.AddRange(buffRecords);
				}

				buffRecords = _buffRecordMap.GetBuffs(GameObjectType.Researcher, card.Key, card.Value, true);
				if (buffRecords != null)
				{
					_cacheInstantRecords.AddRange(buffRecords);
				}
			}
		}


		#endregion

		private List<BuffRecord> _cacheRecords = new List<BuffRecord>();
		private List<BuffRecord> _cacheInstantRecords = new List<BuffRecord>();
		private bool _hasValue = false;
		private IntDictionary<int>.Enumerator _enumerator;

		/// <summary>
		/// Reads the active cards directly, without the cache, and yields accepted records for the
		/// match's instant flag.
		/// </summary>
		private IEnumerable<BuffRecord> GetRecords(IBuffMatch match)
		{
			foreach (KeyValuePair<int, int> card in _cardManager.GetActiveCards)
			{
				BuffRecord[] records = _buffRecordMap.GetBuffs(GameObjectType.Researcher, card.Key, card.Value, match.Instant);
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
