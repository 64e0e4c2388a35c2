/*
 * Battle step that lands the tutorial attack units, skipping the first record, pairing units and
 * landing locations in queue order. One unit lands at once in DoAction, and one more on each tick
 * once a second has passed. The last two land together before the step completes. The base
 * battle-end and timeout checks still apply.
 */
using System.Collections.Generic;
using Injection;
using JetBrains.Annotations;
using Locations.Battle;
using Locations.Logics;
using Managers;
using UnityEngine;

namespace Pirates.Tutorial
{
    public sealed class TutorialLandingRemainingUnitsAction : DetectBattleEnded
    {
        [Inject]
        [UsedImplicitly]
        private ITimer _timer;

        private Queue<Point> _locations;
        private Queue<FightItemRecord> _units;
        private LocationFightLogic _locationFightLogic;
        private float _endTime;
        private float kTimeDuration = 1.0f;
        public override void Dispose()
        {
            base.Dispose();
            _timer.TICK -= TimerOnTick;
        }

        protected override void DoAction()
        {
            _units = new Queue<FightItemRecord>(TutorialManager.FightFactory.CreateMyAttackUnits());
            _units.Dequeue();

            _locations = new Queue<Point>(TutorialManager.FightFactory.CreateMyUnitLandingLocations());
            _locationFightLogic = LocationModel.Current.Get<LocationFightLogic>();
            ProcessLanding();
            
            _endTime = Time.time + kTimeDuration;
            _timer.TICK += TimerOnTick;
            
        }

        private void TimerOnTick()
        {
            if (Time.time > _endTime)
            {
                _endTime = Time.time + kTimeDuration;
                ProcessLanding();
            }
        }

        private void ProcessLanding()
        {
            // For example, four records left after the drop land as one at the start, one after a
            // second, then the last two together, which ends the step.
            if(_units.Count == 2)
            {
                _locationFightLogic.TryAddAction(CreateFightItemInfo(_units.Dequeue()), _locations.Dequeue(), 1000);
                _locationFightLogic.TryAddAction(CreateFightItemInfo(_units.Dequeue()), _locations.Dequeue(), 1000);
                Complete(true);
                return;
            }

            // Each landing dequeues one location per unit, so the location queue must hold at
            // least as many entries as there are units landed.
            _locationFightLogic.TryAddAction(CreateFightItemInfo(_units.Dequeue()), _locations.Dequeue(), 1000);
        }

        private FightItemInfo CreateFightItemInfo(FightItemRecord record)
        {
            var fightItemInfo = new FightItemInfo(record, TUserActionType.uatUnitLanding);
            return fightItemInfo;
        }
    }
}
