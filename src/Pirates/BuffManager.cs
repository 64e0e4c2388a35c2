/*
 * Adds up and lists buffs by querying a fixed set of matchers, one per buff source, which are
 * registered and injected during Initialize. Value queries either take a caller's IBuffMatch,
 * which is injected first, or pass the result of setting the shared filter field from the given
 * parameters. Either way, each matcher's GetBuff result is added into a fresh BuffValue. Record
 * queries collect every matcher's records into a list the caller supplies, or a new one. The
 * formatting methods turn a value into a time string, or into a signed number that gets a percent
 * sign unless its math type is VALUE.
 */
using System.Collections.Generic;

using Injection;

using UnityEngine;

namespace Pirates
{
	namespace Managers
	{
		using Utilities;

		public class BuffManager : global::Managers.Manager
		{
			[Inject]
			private IInject _inject;

			[Inject]
			private TimeFormat _timeFormat;

			/// <summary>
			/// Filled in the order of the Map calls in Initialize, and every query walks the
			/// matchers in that order.
			/// </summary>
			private readonly List<BuffMatcher> _matchers = new List<BuffMatcher>();

			/// <summary>
			/// Shared by the parameterised GetBuffValue overloads, which pass the result of its Set
			/// call instead of building a filter per query.
			/// </summary>
			private readonly BuffParamFilter _filter = new BuffParamFilter();

			public BuffManager() : base() { }

			protected override void Initialize()
			{
				base.Initialize();
				// The shared filter is injected once here, not on each query.
				_inject.Inject(_filter);

				Map(new BuffBuildingMatcher());
				Map(new BuffCardMatcher());
				Map(new BuffHeroInvertoryMatcher());
				Map(new BuffResearchMatcher());
				Map(new BuffThingMatcher());
				Map(new BuffVipMatcher());
				Map(new BuffGameBonusesMatcher());
			}

			/// <summary>
			/// Queries only see matchers that are in the list at the time of the call, so matchers
			/// have to be mapped in Initialize before any query runs.
			/// </summary>
			private void Map(BuffMatcher matcher)
			{
				_matchers.Add(matcher);
				_inject.Inject(matcher);
			}

			public BuffValue GetBuffValue(IBuffMatch match)
			{
				// A caller-built match is injected on every call, unlike the shared filter.
				_inject.Inject(match);
				return GetBuffValueInternal(match);
			}

			public List<Records.BuffRecord> GetBuffRecords(List<Records.BuffRecord> result)
			{
				return GetBuffRecords(BuffFilter.ANY, result);
			}

			public List<Records.BuffRecord> GetBuffRecords(IBuffMatch match, List<Records.BuffRecord> result)
			{
				_inject.Inject(match);

				// Records are appended and the list is never cleared, so entries already in a
				// passed list stay; a null list gets a new one.
				if (result == null) result = new List<Records.BuffRecord>();

				foreach (var it in _matchers)
				{
					it.GetBuffs(match, result);
				}

				return result;
			}

			public BuffValue GetBuffValue(Types.GameObjectType actorType, Types.GameActionType actionType, Types.BuffType buffType, bool instant = false)
			{
				return GetBuffValueInternal(_filter.Set(actorType, actionType, buffType, instant));
			}

			public BuffValue GetBuffValue(Types.GameObjectType actorType, Types.GameActionType actionType, Types.BuffType buffType, int actorId, bool instant = false)
			{
				return GetBuffValueInternal(_filter.Set(actorType, actionType, buffType, actorId, instant));
			}

			public BuffValue GetBuffValue(
				bool includeHero, Types.GameObjectType actorType,
				Types.GameActionType actionType, Types.BuffType buffType,
				int actorId = 0, bool instant = false)
			{
				return GetBuffValueInternal(_filter.Set(includeHero, actorType, actionType, buffType, actorId, instant));
			}

			public BuffValue GetBuffValue(Types.GameObjectType actorType, int actorId, int actorParam,
				Types.BuffType buffType, bool instant)
			{
				return GetBuffValueInternal(_filter.Set(actorType, actorId, actorParam, buffType, instant));
			}

			public BuffValue GetBuffValue(Types.GameObjectType actorType, Types.GameActionType actionType,
				int actorId, int actorParam, Types.BuffType buffType, bool instant = false)
			{
				return GetBuffValueInternal(_filter.Set(actorType, actionType, actorId, actorParam, buffType, instant));
			}

			public List<Records.BuffRecord> GetBuffRecords(Types.GameObjectType actorType,
				Types.GameActionType actionType,
				List<Records.BuffRecord> result = null)
			{
				return GetBuffRecords(new BuffFilter(record => record.actorType == actorType && record.actionType == actionType), result);
			}

			public List<Records.BuffRecord> GetBuffRecords(Types.GameObjectType actorType,
				Types.GameActionType actionType, int actorId, Types.BuffType buffType,
				List<Records.BuffRecord> result = null)
			{
				// A record whose actorId is 0 also passes, so it applies to any actor; for
				// example, actorId 5 accepts records with id 5 or 0.
				return GetBuffRecords(new BuffFilter(record => record.actorType == actorType && record.actionType == actionType && (record.actorId == actorId || record.actorId == 0) && record.buffType == buffType), result);
			}

			public List<Records.BuffRecord> GetBuffRecords(Types.GameObjectType actorType,
				Types.GameActionType actionType, Types.BuffType buffType,
				List<Records.BuffRecord> result = null)
			{
				// The actor id is not checked here, so records for every actor of this type pass.
				return GetBuffRecords(new BuffFilter(record => record.actorType == actorType && record.actionType == actionType && record.buffType == buffType), result);
			}

			#region private

			private BuffValue GetBuffValueInternal(IBuffMatch match)
			{
				var result = new BuffValue();

				// Each matcher's contribution is combined through BuffValue's + operator, starting
				// from a default BuffValue.
				for (int i = 0, cnt = _matchers.Count; i < cnt; ++i)
				{
					var matcher = _matchers[i];
					result += matcher.GetBuff(match);
				}

				return result;
			}

			#endregion

			public string GetFormatedBuffValue(Records.BuffRecord record)
			{
				// A null record yields null instead of throwing.
				if (record == null) return null;

				var value = record.value;

				// The Time flag is tested with a bitwise AND, so other format flags may be set
				// alongside it.
				if ((record.formatType & Records.BuffFormatType.Time) == Records.BuffFormatType.Time)
					return _timeFormat.BuildDynamicFormat(value);
				else
				{
					// Mathf.Sign returns 1 for zero, so 0 formats as "+0" and 5 as "+5". A
					// negative value gets no prefix because its own minus sign prints, so -5 gives
					// "-5".
					string pm = Mathf.Sign(value) >= 0 ? "+" : string.Empty;
					// VALUE prints the bare number, and any other math type appends a percent
					// sign, so 10 becomes "+10%".
					return record.valueType == Pirates.Managers.BuffMathType.VALUE ? string.Format("{0}{1}", pm, value) : string.Format("{0}{1}%", pm, value);
				}

			}

			/// <summary>
			/// Formats the same way, but uses the value passed in place of record.value.
			/// </summary>
			public string GetFormatedBuffValue(Records.BuffRecord record, float value)
			{
				if (record == null) return null;

				if ((record.formatType & Records.BuffFormatType.Time) == Records.BuffFormatType.Time)
					return _timeFormat.BuildDynamicFormat(value);
				else
				{
					string pm = Mathf.Sign(value) >= 0 ? "+" : string.Empty;
					return record.valueType == Pirates.Managers.BuffMathType.VALUE ? string.Format("{0}{1}", pm, value) : string.Format("{0}{1}%", pm, value);
				}
			}
		}
	}
}
