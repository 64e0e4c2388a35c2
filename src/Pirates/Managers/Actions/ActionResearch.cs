/*
 * Starts a research card level-up at the current location by adding a ChangeLevel action summary
 * for the card to the research card logic. For an instant research the remaining time is zero.
 * Otherwise it is the recorded time for the next level, adjusted by the player's speed and time
 * buffs. The research logic is looked up lazily and cached.
 */
using Locations;
using Locations.Logics;
using Pirates.Records;
using Records.Initialization;
using Pirates.Types;
using UnityEngine;

namespace Pirates.Managers.Actions
{
    public class ActionResearch : ActionBase
    {
        [Injection.Inject]
        private LocationModel _locationModel;

        [Injection.Inject]
        private TimeForActionsRecordMap _timeForActionRecordMap;

        [Injection.Inject]
        private ItemManager _itemManager;


        [Injection.Inject]
        private LocalizationManager _localizationManager;

        [Injection.Inject]
        private IWindowsManager _windowManager;

        [Injection.Inject]
        private BuffRecordMap _buffRecordMap;

        [Injection.Inject]
        private BuffManager _buffManager;


        private int _cardId;
        private int _level;
        private bool _instant;

        public ActionResearch(int cardId, int level, bool instant)
        {
            _cardId = cardId;
            _level = level;
            _instant = instant;
        }

        private ResearchCardLogic _researchCardLogic;

        /// <summary>
        /// Resolved on first access and cached; later runs reuse the cached logic even if the
        /// current location has since changed.
        /// </summary>
        private ResearchCardLogic ResearchCardLogic
        {
            get
            {
                if (_researchCardLogic == null) _researchCardLogic = _locationModel.Current.Get<ResearchCardLogic>();
                return _researchCardLogic;
            }
        }

        public override bool Do()
        {

            // The summary is marked active and main, and its remainingTime is 0 when the research
            // is instant.
            ResearchCardLogic.Add(new global::Net.Summary.ActionSummary
            {
                objectType = GameObjectType.Card,
                actionType = GameActionType.ChangeLevel,
                active = true,
                isMain = true,
                objectId = _cardId,
                remainingTime = _instant ? 0 : GetUpgradeTime(_level)
            }, true);


            return true;
        }

        /// <summary>
        /// Reads the record for level + 1, the level being reached; for example, level 3 reads
        /// level 4's time. A missing record gives 0.
        /// </summary>
        private int GetUpgradeTime(int level)
        {
            var tfa = _timeForActionRecordMap.GetTimeForAction(_cardId, level + 1, GameObjectType.Card, GameActionType.ChangeLevel);
            var rUpgradeTime = tfa != null ? tfa.time : 0;

                // The speed buff is applied first through CalculateTime, then the time buff
                // through CalculateToInt on that result.
                var b1 = _buffManager.GetBuffValue(GameObjectType.Card, GameActionType.ChangeLevel, BuffType.Speed, false);
                var b2 = _buffManager.GetBuffValue(GameObjectType.Card, GameActionType.ChangeLevel, BuffType.Time, false);

                rUpgradeTime = b1.CalculateTime(rUpgradeTime);
                rUpgradeTime = b2.CalculateToInt(rUpgradeTime);
            

            return rUpgradeTime;
        }
    }
}
