/*
 * Runs a building's spell-making queue. OnTick recomputes the queue's total time and size from
 * spell records. Each frame, the building's resource effect is turned on while spells are queued
 * and off while the queue is empty or the building is upgrading. The first queue entry is the
 * spell in progress, and its time is counted through RemainingTime instead of a full creation
 * time.
 */
using Common.Data;
using Locations.Logics;
using Pirates.Managers;
using Pirates.Records;
using UnityEngine;
using Utilities;
using Pirates.Types;

namespace Locations.Components
{
    public class SpellTrainComponent : TrainComponent
    {
        [Injection.Inject]
        private SpellRecordMap _spellMap;

        [Injection.Inject]
        private SpellStorageLogic _spellStorage;

        [Injection.Inject]
        private LevelManager _levelManager;

        [Injection.Inject]
        private ISpriteManager _spriteManager;

        [Injection.Inject]
        private LocalizationManager _localizationManager;

        [Injection.Inject]
        private LocationEffectLogic _effectLogic;

        private SpellRecord _currentSpell;

        private UpgradeComponent _upgradeComponent;

        private EffectComponent _effectComponent;

        private BuildingEffectComponent _buildingEffectComponent;

        private LocationBuilding _locationBuilding;

        private bool isUpgrading;

        public LocationBuilding LocationBuilding
        {
            get
            {
                // The cast result is kept, and the cast is only retried while the cached value
                // tests false.
                if (!_locationBuilding)
                {
                    _locationBuilding = LocationObject as LocationBuilding;
                }
                return _locationBuilding;
            }
        }

        /// <summary>
        /// base.Dispose runs first and empties the queue through RemoveAll while the spell map is
        /// still set.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            _spellMap = null;
            _upgradeComponent = null;
        }

        public override void OnTick()
        {
            int collectionCount = Collection.Count;
             
            TotalTime = 0;
            TotalSize = 0;
            TotalPrice = 0;

            if (collectionCount == 0)
            {
                RemainingTime = 0;
                _currentSpell = null;

                return;
            }

            // The head of the queue is the spell currently being made.
            _currentSpell = _spellMap.GetById(Collection[0].id);

            TrainElementSummary element;
            SpellRecord data = null;

            // Walking down to index 0 leaves data holding the head's record, which the correction
            // below relies on.
            for (int i = collectionCount - 1; i >= 0; i--)
            {
                element = Collection[i];
                data = _spellMap.GetById(element.id);

                TotalTime += (data.creationTime * 1000) * element.quantity;
                TotalSize += element.quantity;
            }

            // The head's first unit is counted by its remaining time instead of its full time.
            // Example: A×2 with creationTime 5 and B×3 with creationTime 10 sum to 40000;
            // subtracting 5000 and adding a RemainingTime of 2000 gives 37000, with TotalSize 5.
            TotalTime -= data.creationTime * 1000;
            TotalTime += RemainingTime;

            base.OnTick();
        }

        /// <summary>
        /// Returns the full creation time of one unit, scaled by 1000 like the totals; it restarts
        /// the timer when a cancel removes the head.
        /// </summary>
        protected override int GetRemainingTime(int elementId)
        {
            int timeCreate = _spellMap.GetById(elementId).creationTime;
            return timeCreate * 1000;
        }

        private void Update()
        {
            UpdateBubble();

            EffectTrainHandler();
        }

        private void EffectTrainHandler()
        {
            if (isUpgrading)
            {
                SetActiveSpellEffect(false);
            }
            else
            {
                if (_collection == null || _collection.Count == 0)
                {
                    SetActiveSpellEffect(false);
                }
                else
                {
                    SetActiveSpellEffect(true);
                }
            }
        }

        private void SetActiveSpellEffect(bool flag)
        {
            // The effect component is refreshed from the view whenever the view has one; otherwise
            // the last one found is reused.
            if (LocationBuilding && LocationBuilding.LocationObjecView && LocationBuilding.LocationObjecView.EffectComponent)
            {
                _buildingEffectComponent = LocationBuilding.LocationObjecView.EffectComponent as BuildingEffectComponent;
            }

            if (!_buildingEffectComponent)
            {
                return;
            }

            _buildingEffectComponent.SetActiveResourceEffects(flag);
        }

        private void UpdateBubble()
        {
            isUpgrading = LocationBuilding && LocationBuilding.IsUpgrading;
        }
    }
}
