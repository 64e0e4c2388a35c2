/*
 * Tracks how many living units of one unit id exist and reports that number as a stepped
 * achievement percentage. The achievement type comes from the caller, so one class serves several
 * unit achievements. It recounts on every change of alive units and disposes itself after passing
 * 100 percent.
 */
using Injection;
using Locations.Logics;
using PlayService;
using Records.Initialization;
using Types;
using UnityEngine;

namespace Pirates.Managers
{
    public class AchievementUnitListener : AchievementListener
    {
        [Inject]
        private LocationTotalAliveUnits _aliveUnits;

        private int _unitId;

        public AchievementUnitListener(Types.UnitId unitId, AchievementType type, int level) : base(level)
        {
            _type = type;
            // Kept as the int value that GetUnitCountById is queried with.
            _unitId = (int)unitId;
        }

        public override void Initialize()
        {
            base.Initialize();
            _aliveUnits.CHANGE += ChangeHandler;
            Validate();
        }

        private void Validate()
        {
            var soljerCount = _aliveUnits.GetUnitCountById(_unitId);

            // Exactly reaching CompleteValue is bumped past it so the percentage exceeds 100 and
            // Dispose runs.
            if (soljerCount == CompleteValue)
            {
                ++soljerCount;
            }

            var currentPercent = (float)soljerCount / CompleteValue * 100f;
            PlayGameServices.SetStepAchievement(AchievementId, (int)currentPercent);

            if (currentPercent > 100)
            {
                Dispose();
            }
        }

        private void ChangeHandler()
        {
            Validate();
        }

        public override void Dispose()
        {
            base.Dispose();
            if(_aliveUnits == null)
            {
                Debug.Log("[AchievementUnitListener] _aliveUnits == null");
                return;
            }
            _aliveUnits.CHANGE -= ChangeHandler;
        }
    }
}
