/*
 * Moves the map view to the tutorial enemy's coordinates over 0.3 seconds and completes on the
 * first timer tick after that time. Dispose removes the tick handler.
 */
using DG.Tweening;
using Injection;
using JetBrains.Annotations;
using Managers;
using Map;
using UnityEngine;

namespace Pirates.Tutorial
{
    public sealed class MoveCameraToEnemyAction:TutorialAction
    {
        private const float kDuration = 0.3f;

        [Inject]
        [UsedImplicitly]
        private MapManager _mapManager;

        [Inject]
        [UsedImplicitly]
        private ITimer _timer;

        private float _endTime;

        public override void Dispose()
        {
            base.Dispose();
            _timer.TICK -= TimerOnTick;
        }

        public override bool Do()
        {
            _endTime = Time.time + kDuration;
            
            _timer.TICK += TimerOnTick;

            // The same kDuration drives both the navigation and the deadline, so completion
            // follows the end of the move.
            _mapManager.NavigateTo(TutorialManager.Factory.EnemyCoords, kDuration);
            return false;
        }

        private void TimerOnTick()
        {
            if(Time.time > _endTime)
            {
                Complete(true);
            }
        }
    }
}
