/*
 * Runs a unit training queue whose OnTick totals come from per-unit action times. Each queued
 * unit's Recover time at its current research level is looked up in TimeForActionRecordMap, and a
 * missing record counts as 0. As with spells, the head's first unit is counted through
 * RemainingTime instead of its full time. The component also hides the building's progress effect
 * whenever the building view is rebuilt, subscribing in Initialize and unsubscribing in Dispose.
 */
using Pirates.Records;

namespace Locations.Components
{
    using Common.Data;
    using Locations.Context;
    using Logics;
    using Pirates.Managers;
    using Pirates.Types;
    using Records;
    using Records.Initialization;
    using UnityEngine;
    using Utilities;

    public class UnitTrainComponent : TrainComponent
    {
        [Injection.Inject]
        private UnitRecordMap _unitMap = null;
        [Injection.Inject]
        private ArmyCampLogic _armyCampLogic = null;
        [Injection.Inject]
        private LocalizationManager _localizationManager = null;
        [Injection.Inject]
        private ISpriteManager _spriteManager = null;
        [Injection.Inject]
        private LevelManager _levelManager = null;
        [Injection.Inject]
        private TimeForActionsRecordMap _timeForActionRecordMap = null;
        [Injection.Inject]
        private LocationEffectLogic _effectLogic;

        public UnitTrainComponent()
        {
        }

        protected override void Initialize()
        {
            if (LocationBuilding)
            {
                LocationBuilding.VIEW_UPDATED += LocationBuilding_VIEW_UPDATED;
            }

            base.Initialize();
        }

        /// <summary>
        /// Runs on each view rebuild, so a new view starts without the progress effect.
        /// </summary>
        private void LocationBuilding_VIEW_UPDATED(Locations.LocationObject obj)
        {
            if (!LocationBuilding || !LocationBuilding.EffectComponent)
            {
                return;
            }
            LocationBuilding.EffectComponent.ShowProgressEffect(false);
        }

        public override void Dispose()
        {
            base.Dispose();

            _unitMap = null;

            if (LocationBuilding)
            {
                LocationBuilding.VIEW_UPDATED -= LocationBuilding_VIEW_UPDATED;
            }
        }

        public override void OnTick()
        {
            TotalTime = 0;
            TotalSize = 0;
            TotalPrice = 0;

            int count = Collection.Count;

            if (count == 0)
            {
                // An empty queue has no running timer, so RemainingTime is cleared.
                RemainingTime = 0;

                return;
            }

            TrainElementSummary element;
            UnitRecord data = null;
            int level = 0;
            int time = 0;
            TimeForActionRecord timeForActionRecord = null;

            // must be in descendent order
            for (int i = count - 1; i >= 0; i--)
            {
                element = Collection[i];
                data = _unitMap.GetById(element.id);

                level = _levelManager.GetLevel(ResearchType.Unit, data.id);

                timeForActionRecord = _timeForActionRecordMap.GetTimeForAction(
                    data.id,
                    level,
                    GameObjectType.Unit,
                    GameActionType.Recover);
                // A unit with no Recover record adds no time.
                time = (timeForActionRecord != null) ? timeForActionRecord.time : 0;

                TotalTime += (time * 1000) * element.quantity;
                TotalSize += element.quantity;
            }

            // After the loop, time holds the head's per-unit time, because the walk ends at index
            // 0. Example: a head of 3 units at 4 and a second entry of 2 units at 10 give 32000;
            // subtracting 4000 and adding a RemainingTime of 1500 gives 29500.
            TotalTime -= time * 1000;
            TotalTime += RemainingTime;

            base.OnTick();
        }

        /// <summary>
        /// Returns the full time for one unit of this id; it is used when a cancel makes this unit
        /// the new head.
        /// </summary>
        protected override int GetRemainingTime(int elementId)
        {
            int level = _levelManager.GetLevel(ResearchType.Unit, elementId);

            var timeForActionRecord = _timeForActionRecordMap.GetTimeForAction(
                    elementId,
                    level,
                    GameObjectType.Unit,
                    GameActionType.Recover);

            var time = (timeForActionRecord != null) ? timeForActionRecord.time : 0;
            return time * 1000;
        }
    }
}
