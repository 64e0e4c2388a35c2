/*
 * Base class for tutorial battle steps. It completes when the current location's battle ends or
 * after 30 seconds, whichever comes first. Subclasses add setup through DoAction and can replace
 * the timeout by overriding OnTick.
 */
using Injection;
using JetBrains.Annotations;
using Locations;
using Locations.Battle;
using Locations.Logics;
using Managers;
using UnityEngine;

namespace Pirates.Tutorial
{
    public class DetectBattleEnded:TutorialAction
    {
        private const float kMaxBattleDuration = 30f;

        [Inject]
        [UsedImplicitly]
        protected LocationModel LocationModel;

        [Inject]
        [UsedImplicitly]
        private ITimer _timer;

        private LocationBattleLogic _battleLogic;
        private float _endTime;
        
        public override void Dispose()
        {
            base.Dispose();

            _timer.TICK -= OnTick;

            if(null != _battleLogic)
            {
                _battleLogic.BattleEnd -= OnBattleEnd;
            }
        }

        /// <summary>
        /// Sealed so that subclasses keep this order. If the battle has already ended, it completes
        /// and returns true at once. Otherwise it lifts the location blocker, subscribes to battle
        /// end and timer ticks, sets the deadline, only then runs DoAction, and returns false.
        /// </summary>
        public sealed override bool Do()
        {
            _battleLogic = LocationModel.Current.Get<LocationBattleLogic>();

            if(_battleLogic.State == FightState.Ended)
            {
                Complete(true);
                return true;
            }

            TutorialManager.SetBlockerForLocation(false);
            _battleLogic.BattleEnd += OnBattleEnd;
            _timer.TICK += OnTick;

            _endTime = Time.time + kMaxBattleDuration;

            DoAction();

            return false;
        }

        protected virtual void DoAction()
        {
        }

        protected virtual void OnTick()
        {
            if(Time.time > _endTime)
            {
                Complete(true);
            }
        }

        private void OnBattleEnd()
        {
            Complete(true);
        }
    }
}
