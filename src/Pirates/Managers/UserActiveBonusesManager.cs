/*
 * Holds, per user id, the list of timed bonuses that user currently has, built from server bonus
 * summaries. Parse turns each id-and-time pair into a UserActiveBonus by resolving the id through
 * the injected reward record map. It then replaces the owner's whole list and raises
 * OnChangeActiveBonuses with that owner id, and RemoveActiveBonus raises the same event. The typed
 * getters pick the first stored bonus whose reward record has the requested use type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Data;
using Managers;
using Net;
using Records.Initialization;
using Pirates.UI;
using Types;
using UnityEngine;
using Injection;

namespace Pirates.Managers
{

    public class UserActiveBonusesManager : Manager
    {
        public event Action<int> OnChangeActiveBonuses
        {
            add { this._onChangeActiveBonuses.Add(value); }
            remove { this._onChangeActiveBonuses.Remove(value); }
        }

        [Inject]
        private RewardRecordMap _rewardRecordMap;

        private readonly OneListener<int> _onChangeActiveBonuses = new OneListener<int>();

        private Dictionary<int, List<UserActiveBonus>> _activeRewards = new Dictionary<int, List<UserActiveBonus>>();

        public UserActiveBonusesManager()
        {

        }

        /// <summary>
        /// Each call replaces rather than merges: a summary with two items leaves exactly those two
        /// bonuses for the owner, whatever was stored before.
        /// </summary>
        public void Parse(BonusesUpdateSummary data)
        {
            if (data == null) return;
            List<UserActiveBonus> bonuses = new List<UserActiveBonus>();
            foreach (IdTime item in data.items)
            {
                UserActiveBonus bonus = new UserActiveBonus();
                bonus.reward = this._rewardRecordMap.GetById(item.id);
                bonus.time = item.time;
                bonuses.Add(bonus);
            }

            if (_activeRewards.ContainsKey(data.ownerId))
            {
                _activeRewards[data.ownerId] = bonuses;
            }
            else
            {
                _activeRewards.Add(data.ownerId, bonuses);
            }

            _onChangeActiveBonuses.Invoke(data.ownerId);
        }

        /// <summary>
        /// Only the first bonus with a matching reward id is removed, and the change event fires
        /// even when nothing matched or the user is unknown.
        /// </summary>
        public void RemoveActiveBonus(int userId, int bonusId)
        {
            List<UserActiveBonus> bonuses = GetUserBonuses(userId);
            UserActiveBonus int_bonus = bonuses == null ? null : bonuses.FirstOrDefault(item => item.reward.id == bonusId);
            if (int_bonus != null)
            {
                bonuses.Remove(int_bonus);
            }

            _onChangeActiveBonuses.Invoke(userId);
        }

        /// <summary>
        /// When the user has no entry, TryGetValue overwrites the out variable with null, so the
        /// result is null rather than the empty list created first. A found list is the stored
        /// instance itself, so changes made to it change this manager's state.
        /// </summary>
        public List<UserActiveBonus> GetUserBonuses(int userId)
        {
            List<UserActiveBonus> bonuses = new List<UserActiveBonus>();
            _activeRewards.TryGetValue(userId, out bonuses);
            return bonuses;
        }

        public UserActiveBonus GetAttackBonus(int userId)
        {
            return GetBonusByType(userId, (int)BonusUseType.Attack);
        }

        public UserActiveBonus GetDefenseBonus(int userId)
        {
            return GetBonusByType(userId, (int)BonusUseType.Defense);
        }

        public UserActiveBonus GetTactickBonus(int userId)
        {
            return GetBonusByType(userId, (int)BonusUseType.Tactic);
        }

        public override void Dispose()
        {
            _activeRewards.Clear();
            _onChangeActiveBonuses.RemoveAll();
        }

        /// <summary>
        /// Returns null when the user has no entry or an empty list, otherwise the first bonus
        /// whose reward use type equals the given type.
        /// </summary>
        public UserActiveBonus GetBonusByType(int userId, int type)
        {
            List<UserActiveBonus> bonuses = GetUserBonuses(userId);
            if (bonuses == null || bonuses.Count == 0) return null;
            return bonuses.FirstOrDefault(item => item.reward.useType == type);
        }
    }

    public class UserActiveBonus
    {
        public RewardRecord reward;
        public int time;
    }
}
