/*
 * Holds the player's research cards as a map from card id to level and announces changes through
 * three listeners. Parse replaces the whole map from server data, UpgradeCardById raises one card
 * by a level, and ResetSkills sets skill cards to zero. The point totals classify each id through
 * the researches record map and sum the levels. Available points subtract those sums from the
 * hero's per-level allowance.
 */
using Common.Data;
using Injection;
using Managers;
using MVC;
using Net;
using Pirates.Records;
using Pirates.Types;
using Pirates.Utilities;
using System;
using System.Collections.Generic;
using Utilities;

namespace Pirates.Managers
{
	public class CardManager : IDisposable
	{

		#region Private members

		[Inject]
		private CardsRecordMap _recordMap;

		[Inject]
		private ResearchesRecordMap _researchesRecordMap;

		[Inject]
		private HeroManager _heroManager;

		[Inject]
		private ServerRequest _serverRequest;

		/// <summary>
		/// Card id to current level; entries are kept at level 0 rather than removed.
		/// </summary>
		private readonly IntDictionary<int> _dictionary = new IntDictionary<int>(256);

		private readonly OneListener _onChange = new OneListener();

		private readonly OneListener<int, bool> _onResearch = new OneListener<int, bool>();

		private readonly OneListener _onSkillReset = new OneListener();

		#endregion

		#region Public properties

		public event Action OnChange
		{
			add
			{
				_onChange.Add(value);
			}
			remove
			{
				_onChange.Remove(value);
			}
		}

		public event Action<int, bool> OnResearch
		{
			add
			{
				_onResearch.Add(value);
			}
			remove
			{
				_onResearch.Remove(value);
			}
		}

		public event Action OnReset
		{
			add
			{
				_onSkillReset.Add(value);
			}
			remove
			{
				_onSkillReset.Remove(value);
			}
		}

		public IntDictionary<int> GetActiveCards
		{
			get
			{
				return _dictionary;
			}
		}

		#endregion

		#region Public methods

		/// <summary>
		/// A null array leaves the map untouched and raises no event; otherwise the map is rebuilt
		/// and OnChange fires once, and a later duplicate id overwrites the earlier one.
		/// </summary>
		public void Parse(IdLevel[] data)
		{
			if (data == null)
			{
				return;
			}
			_dictionary.Clear();
			foreach (IdLevel item in data)
			{
				_dictionary[item.id] = item.level;
			}
			_onChange.Invoke();
		}

		public void UpgradeCardById(int id)
		{
			int card_level;
			// An unknown id is stored at level 0 and card_level stays 0, so the next check tests
			// whether level 1 is allowed.
			if (!_dictionary.TryGetValue(id, out card_level))
			{
				_dictionary[id] = 0;
			}
			CardRecord itemById = _recordMap.GetItemById(id);
			// Example: with MaxLevel 3, a stored level of 2 becomes 3, while at level 3 nothing
			// changes and no event fires. Only skills are sent to the server, but OnResearch fires
			// for every upgrade.
			if (itemById != null && card_level + 1 <= itemById.MaxLevel)
			{
				card_level++;
				_dictionary[id] = card_level;
				bool is_skill = _researchesRecordMap.IsSkill(id);
				if (is_skill)
				{
					_serverRequest.upgradeSkill(id, card_level);
				}
				_onResearch.Invoke(id, is_skill);
			}
		}

		/// <summary>
		/// Skill entries are set to 0 rather than removed, the server is told, and then OnReset
		/// fires.
		/// </summary>
		public void ResetSkills()
		{
			foreach (KeyValuePair<int, int> item in _dictionary)
			{
				bool isSkill = _researchesRecordMap.IsSkill(item.Key);
				if (isSkill)
				{
					_dictionary[item.Key] = 0;
				}
			}
			_serverRequest.resetSkills();
			_onSkillReset.Invoke();
		}

		/// <summary>
		/// True only when the stored level equals level exactly, not when it is higher.
		/// </summary>
		public bool HaveCard(int id, int level)
		{
			int card_level;
			if (!_dictionary.TryGetValue(id, out card_level))
			{
				return false;
			}
			return card_level == level;
		}

		/// <summary>
		/// Returns 0 for an id that is not in the map.
		/// </summary>
		public int GetLevelById(int id)
		{
			int result;
			_dictionary.TryGetValue(id, out result);
			return result;
		}

		public int TotalKnowlageCount
		{
			get
			{
				int result = 0;
				foreach (KeyValuePair<int, int> item in _dictionary)
				{
					bool isSkill = _researchesRecordMap.IsSkill(item.Key);
					if (!isSkill)
					{
						result += item.Value;
					}
				}
				return result;
			}
		}

		public int SpendedMainSkillPoints
		{
			get
			{
				int result = 0;
				foreach (KeyValuePair<int, int> item in _dictionary)
				{
					bool isMainSkill = _researchesRecordMap.IsMainSkill(item.Key);
					if (isMainSkill)
					{
						result += item.Value;
					}
				}
				return result;
			}
		}

		/// <summary>
		/// Returns -1 and logs an exception when the hero has no unit, and returns 0 when the
		/// hero's level has no level record.
		/// </summary>
		public int TotalMainSkillPoints
		{
			get
			{
				UnitRecord unit = _heroManager.Unit;
				if (unit == null)
				{
					Log.Exception(new NullReferenceException());
					return -1;
				}
				UnitLevelRecord unitLevelRecord = unit.GetLevelInfo(_heroManager.Level);
				if (unitLevelRecord != null)
				{
					return unitLevelRecord.skillPoints;
				}
				return 0;
			}
		}

		public int TotalMonsterSkillPoints
		{
			get
			{
				UnitRecord unit = _heroManager.Unit;
				if (unit == null)
				{
					Log.Exception(new NullReferenceException());
					return -1;
				}
				UnitLevelRecord unitLevelRecord = unit.GetLevelInfo(_heroManager.Level);
				if (unitLevelRecord != null)
				{
					return unitLevelRecord.npcSkillPoints;
				}
				return 0;
			}
		}

		public int SpendedMonsterSkillPoints
		{
			get
			{
				int result = 0;
				foreach (KeyValuePair<int, int> item in _dictionary)
				{
					bool isMonsterSkill = _researchesRecordMap.IsMonsterSkill(item.Key);
					if (isMonsterSkill)
					{
						result += item.Value;
					}
				}
				return result;
			}
		}

		/// <summary>
		/// Can be negative; for example, it is -1 minus the spent points when the hero has no unit.
		/// </summary>
		public int AvalibleMainSkillPoints
		{
			get
			{
				return TotalMainSkillPoints - SpendedMainSkillPoints;
			}
		}

		public int AvalibleMonsterSkillPoints
		{
			get
			{
				return TotalMonsterSkillPoints - SpendedMonsterSkillPoints;
			}
		}

		#endregion

		#region IDisposable implementation

		/// <summary>
		/// Clears the map without raising any event.
		/// </summary>
		public void Dispose()
		{
			_dictionary.Clear();
		}

		#endregion
	}
}
