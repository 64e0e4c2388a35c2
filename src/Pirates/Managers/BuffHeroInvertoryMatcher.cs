/*
 * Totals or collects buff records for the items the hero has equipped and for the runes set into
 * each of them. Both public methods pop a pooled int list and hand it to the inventory manager to
 * get the dressed item ids. Each id is resolved to an inventory entry with an id and level, and
 * that entry's records are looked up in the buff record map under HeroItem, then each of its
 * runes' records under Item. Only records the match accepts are kept, and the pooled list is
 * pushed back before the method returns.
 */
using Common.Data;
using System;
using Injection;
using Pirates.Records;
using Pirates.Types;
using Pirates.Utilities;
using System.Collections.Generic;
using System.Linq;

namespace Pirates.Managers
{
	public class BuffHeroInvertoryMatcher : BuffMatcher
	{
		public BuffHeroInvertoryMatcher()
		{

		}

		#region Private fields

		#region [Injection]

		[Inject]
		HeroInventoryManager _heroInventoryManager;

		[Inject]
		BuffRecordMap _buffRecordMap;

		#endregion

		#endregion

		#region Public methods

		/// <summary>
		/// Adds every accepted record into one BuffValue; with no dressed items, or none with
		/// records, the default BuffValue comes back.
		/// </summary>
		public override BuffValue GetBuff(IBuffMatch match)
		{
			BuffValue result = new BuffValue();
			// Taken from the pool here and pushed back once the loops finish; every path through
			// the method reaches that push.
			var list = ListPool<int>.Pop();
			var dressedItems = _heroInventoryManager.GetDressedItems(list);
			if (dressedItems != null)
			{
				if (dressedItems.Count != 0)
				{
					for (int i = dressedItems.Count, j = 0; j < i; j++)
					{
						int itemInventoryId = dressedItems[j];
						var buffData = _heroInventoryManager.GetInventoryItem(itemInventoryId);
						if (buffData != null)
						{
							// The empty-array fallback makes the null check just below always
							// pass.
							BuffRecord[] buffRecords = _buffRecordMap.GetBuffs(GameObjectType.HeroItem, buffData.id, buffData.level, match.Instant) ?? new BuffRecord[0];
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

								// Runes are read whether or not the host item has buff records
								// of its own.
								var runes = _heroInventoryManager.GetCompositeItems(itemInventoryId);
								if (runes != null)
								{
									if (runes.Count != 0)
									{
										for (int k = runes.Count, i2 = 0; i2 < k; i2++)
										{
											var item = runes[i2];
											// Runes are looked up under Item, not HeroItem, and a
											// rune whose lookup gives null adds nothing.
											var runeBuff = _buffRecordMap.GetBuffs(GameObjectType.Item, item.id, item.level, match.Instant);
											if (runeBuff != null)
											{
												for (int m = runeBuff.Length, n = 0; n < m; n++)
												{
													BuffRecord buffRecord = runeBuff[n];
													if (match.Match(buffRecord))
													{
														BuffValue.Add(ref result, buffRecord);
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			ListPool.Push(list);
			return result;
		}

		/// <summary>
		/// Walks the same items and runes as GetBuff but appends each accepted record to result,
		/// which the caller may pass in to reuse; entries already in it are kept, and the same
		/// record from two items is added twice.
		/// </summary>
		public override List<BuffRecord> GetBuffs(IBuffMatch match, List<BuffRecord> result = null)
		{
			if (result == null)
			{
				result = new List<BuffRecord>();
			}
			var list = ListPool<int>.Pop();
			var dressedItems = _heroInventoryManager.GetDressedItems(list);
			if (dressedItems != null)
			{
				if (dressedItems.Count != 0)
				{
					for (int i = dressedItems.Count, j = 0; j < i; j++)
					{
						int itemInventoryId = dressedItems[j];
						var buffData = _heroInventoryManager.GetInventoryItem(itemInventoryId);
						if (buffData != null)
						{
							BuffRecord[] buffRecords = _buffRecordMap.GetBuffs(GameObjectType.HeroItem, buffData.id, buffData.level, match.Instant) ?? new BuffRecord[0];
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

								var runes = _heroInventoryManager.GetCompositeItems(itemInventoryId);
								if (runes != null)
								{
									if (runes.Count != 0)
									{
										for (int k = runes.Count, i2 = 0; i2 < k; i2++)
										{
											var item = runes[i2];
											var runeBuff = _buffRecordMap.GetBuffs(GameObjectType.Item, item.id, item.level, match.Instant);
											if (runeBuff != null)
											{
												for (int m = runeBuff.Length, n = 0; n < m; n++)
												{
													BuffRecord buffRecord = runeBuff[n];
													if (match.Match(buffRecord))
													{
														result.Add(buffRecord);
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			ListPool.Push(list);
			return result;
		}

		#endregion

		/// <summary>
		/// Lazy form of the same walk, yielding accepted records in item order, with each item's
		/// own records before those of its runes.
		/// </summary>
		private IEnumerable<BuffRecord> GetRecords(IBuffMatch match)
		{
			var list = ListPool<int>.Pop();
			var dressedItems = _heroInventoryManager.GetDressedItems(list);
			if (dressedItems != null)
			{
				if (dressedItems.Count != 0)
				{
					foreach (var id in dressedItems)
					{
						IdLevelObjectId buffData = _heroInventoryManager.GetInventoryItem(id);
						if (buffData != null)
						{
							BuffRecord[] buffs = _buffRecordMap.GetBuffs(GameObjectType.HeroItem, buffData.id, buffData.level, match.Instant);
							if (buffs != null)
							{
								foreach (BuffRecord record in buffs)
								{
									if (match.Match(record))
									{
										yield return record;
									}
								}

								var runes = _heroInventoryManager.GetCompositeItems(id);
								if (runes != null)
								{
									if (runes.Count != 0)
									{
										foreach (var item in runes)
										{
											var runeBuff = _buffRecordMap.GetBuffs(GameObjectType.Item, item.id, item.level, match.Instant);
											if (runeBuff != null)
											{
												foreach (BuffRecord record in runeBuff)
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
						}
					}
				}
			}
			// Reached only after the caller enumerates to the end, so the list goes back to the
			// pool only then.
			ListPool.Push(list);
		}
	}
}
