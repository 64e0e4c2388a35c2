/*
 * Tracks a hero's healing timer as a remaining time, an absolute finish time on the unscaled clock
 * and a total duration, and mirrors the progress into the unit's HealthComponent bar. Treat starts
 * a run by setting the remaining time and deriving the finish time from it. SetTime and
 * UpdateFinishTime convert between those two values in either direction. The total duration is the
 * hero's maximum hit points divided by its recovery per minute.
 */
using Locations.Context;
using Locations.Logics;
using Pirates.Managers;
using Pirates.Records;
using Pirates.Types;
using Records.Initialization;
using UnityEngine;
using Utilities;
using Injection;

namespace Locations.Components
{
    public class TreatmentComponent : LocationUnitComponent,
        IRemainingTime,
        IResearchPause,
        IUpdateFinishTime
    {
        [Inject]
        private LocalizationManager _localizationManager = null;
        [Inject]
        private UnitRecordMap _unitRecordMap = null;
        [Inject]
        private UnitItemRecordMap _unitItemMap = null;
        [Inject]
        private LevelManager _levelManager = null;
        [Inject]
        private LocationHeroLogic _locationHeroLogic = null;
        [Inject]
        private ISpriteManager _spriteManager = null;
        [Inject]
        private HeroManager _heroManager = null;

        /// <summary>
        /// The absolute unscaled time at which treatment ends.
        /// </summary>
        private float _finishTime;
        private float _remainingTime;
        private float _totalTime;

        private HealthComponent _healthComponent;

        public TreatmentComponent() { }

        protected override void Initialize()
        {
            _healthComponent = GetComponent<HealthComponent>();
        }

        public override void Dispose()
        {
            Reset();

            base.Dispose();
        }

        public void Reset()
        {
            _remainingTime = 0;
            _finishTime = 0;
        }

        /// <summary>
        /// Example: a finish time of 130 at clock 100 leaves 30. This writes the field directly, so
        /// the health bar is not refreshed.
        /// </summary>
        public void SetTime()
        {
            float time = TimeManager.unscaledTime;
            _remainingTime = _finishTime - time;
        }

        public void Treat(float remainingTime)
        {
            RemainingTime = remainingTime;
            // The finish time is derived from the value just stored.
            _finishTime = TimeManager.unscaledTime + _remainingTime;
            UpdateTotalTime();
        }

        /// <summary>
        /// Clears the timer and sets the health bar's current value to 0.
        /// </summary>
        public void Finish()
        {
            Reset();

            if (_healthComponent != null)
            {
                _healthComponent.Current = 0;
            }
        }

        public float RemainingTime
        {
            get
            {
                return _remainingTime;
            }
            set
            {
                _remainingTime = value;
                UpdateBubble();
            }
        }

        public float TotalTime
        {
            get
            {
                return _totalTime;
            }
        }

        public bool CanComplete
        {
            get; set;
        }

        public void UpdateTotalTime()
        {
            LocationUnit unit = LocationUnit;

            // Without a unit, the previous total is kept.
            if (unit == null)
            {
                return;
            }
            // Hit points divided by hit points per minute gives minutes, and times 60 converts
            // them. Example: 600 over 20 gives 30, so the total is 1800.
            _totalTime = ((float)TotalHp / RecoverySpeed) * 60f;
        }

        public int TotalHp
        {
            get
            {
                var item = GetHeroItemByType(0, _heroManager.HeroInfo);
                int level = _levelManager.GetLevel(ResearchType.HeroItem, item.id);

                return _heroManager.UnitLevel.hitpoints + item.levels[level].itemFeck;
            }
        }

        public int CurrentHp
        {
            get
            {
                // This is the fraction of the total already elapsed; example: 450 remaining of
                // 1800 gives 0.75 of TotalHp.
                float percentage = 1f - (_remainingTime / _totalTime);
                return (int)(TotalHp * percentage);
            }
        }

        public float RecoverySpeed
        {
            get
            {
                var item = GetHeroItemByType(4, _heroManager.HeroInfo);
                int level = _levelManager.GetLevel(ResearchType.HeroItem, item.id);

                return _heroManager.UnitLevel.recoverySpeedHpPerMin + item.levels[level].itemFeck;
            }
        }
        public float FinishTime
        {
            get
            {
                return _finishTime;
            }
            set
            {
                _finishTime = value;
                UpdateBubble();
            }
        }

        public bool IsTreat
        {
            get
            {
                // Treatment counts as running while any remaining time is left.
                return _remainingTime > 0;
            }
        }

        public void UpdateFinishTime()
        {
            // The inverse of SetTime: rebuilds the finish time from the stored remaining time and
            // the current clock.
            _finishTime = _remainingTime + TimeManager.unscaledTime;
        }

        private void UpdateBubble()
        {
            // Nothing is shown when the unit has no health component.
            if (_healthComponent == null)
            {
                return;
            }

            // The bar shows elapsed time: with a total of 1800 and 450 remaining, Current is 1350
            // of 1800.
            var health = new Health();

            health.Total = TotalTime;
            health.Current = TotalTime - RemainingTime;
            _healthComponent.Set(health);
        }

        private UnitItemRecord GetHeroItemByType(int type, Net.Summary.HeroInfoSummary hero)
        {
            return null;
        }
    }
}
