/*
 * Switches to the world map. If the world is already open it just calls OpenWorld and completes.
 * Otherwise it shows the loading indicator and waits for MAP_WORLD_LOADED. After that event it
 * keeps watching timer ticks until kDurationTime seconds have passed, then hides the indicator and
 * completes. Dispose removes both handlers.
 */
using Records;
using Types;
using UnityEngine;
using Map;

namespace Pirates.Managers.Actions
{
    public sealed class ActionOpenWorld : ActionBase
    {
        /// <summary>
        /// Extra delay in seconds after the world load, measured against Time.time.
        /// </summary>
        private const float kDurationTime = 0.1f;

        [Injection.Inject] private PreloaderTrackerManager _preloaderTrackerManager;
        [Injection.Inject] private MapManager _mapManager;
        [Injection.Inject] private global::Managers.ITimer _timer;

        private float _endTime;

        public ActionOpenWorld()
        {
        }

        public override void Dispose()
        {
            base.Dispose();
            _mapManager.MAP_WORLD_LOADED -= MapManagerOnMapWorldLoaded;
            _timer.TICK -= TimerOnTick;
        }

        public override bool Do()
        {
            if (_mapManager.IsWorldOpened)
            {
                _mapManager.OpenWorld();
                return true;
            }
            _preloaderTrackerManager.ShowLoading();
            _mapManager.MAP_WORLD_LOADED += MapManagerOnMapWorldLoaded;
            _mapManager.OpenWorld();
            
            return false;
        }

        private void MapManagerOnMapWorldLoaded()
        {
            _timer.TICK += TimerOnTick;
            // If the load finishes at Time.time 12.0, _endTime is 12.1, and the first tick after
            // 12.1 hides the loader and completes.
            _endTime = Time.time + kDurationTime;
        }

        private void TimerOnTick()
        {
            // The comparison is strictly greater, so a tick landing exactly on _endTime waits for
            // one more tick.
            if (Time.time > _endTime)
            {
                _preloaderTrackerManager.HideLoading();
                Complete();
            }
        }
    }
}
