/*
 * Holds the data for one fight, taken from a FightInfoRecord: the attacker and defender records,
 * fight type, random seed, actions key and action list. Get passes service lookups through to the
 * wrapped FightContext. GetItemInfo uses the unit record map to decide between hero and unit, then
 * wraps the chosen side's record.
 */
using UnityEngine;

using Pirates;
using Pirates.Types;
using Pirates.Records;
using Pirates.Records.Initialization;
using Utilities;

namespace Locations.Battle
{
    public class TFightContext
    {
        public TFightContext(FightInfoRecord info, FightContext fightContext)
        {
            _fightContext = fightContext;
            ActionsKey = info.key;
            FightType = info.type;
            RandomSeed = info.seed;
            Attacker = info.attacker;
            Defender = info.defender;

            ExcInfo = info.ex;

            // The action list is built from info.actions.Copy().
            Actions = new FightActionsRecord(info.actions.Copy());
        }

        public T Get<T>() where T : class
        {
            return _fightContext.Get<T>();
        }

        public FightContext Context
        {
            get { return _fightContext; }
        }

        public FightAttackerRecord Attacker { get; private set; }

        public FightDefenderRecord Defender { get; private set; }

        public int AttackerId
        {
            get { return Attacker.player.id; }
        }

        public int DefenderId
        {
            get { return Defender.player.id; }
        }

        public TFightType FightType { get; private set; }

        public int RandomSeed { get; private set; }

        public int ActionsKey { get; private set; }

        public FightActionsRecord Actions { get; private set; }

        /// <summary>
        /// LogId is not set by the constructor and stays 0 until assigned.
        /// </summary>
        public int LogId { get; set; }

        public MissmatchInfo ExcInfo;

        /// <summary>
        /// orderId indexes the heroes array or the units array of the chosen side, depending on the
        /// unit record. For example, an attacking hero unit with orderId 2 becomes
        /// FightHeroInfo(Attacker.heroes[2]).
        /// </summary>
        public FightItemInfo GetItemInfo(bool isAttack, int unitId, int orderId)
        {
            var unitRecordMap = Get<UnitRecordMap>();

            var record = unitRecordMap.GetById(unitId);
            var isHero = record.IsHero;

            if (isHero)
            {
                return isAttack ? new FightHeroInfo(Attacker.heroes[orderId]) : new FightHeroInfo(Defender.heroes[orderId]);
            }

            return isAttack ? new FightItemInfo(Attacker.units[orderId]) : new FightItemInfo(Defender.units[orderId]);
        }

        private readonly FightContext _fightContext;
    }
}
