/*
 * Completes once there is a valid, non-offline current location and Camera.main exists. If both
 * are ready, Do returns true at once. If the location is ready but no camera exists yet, it waits
 * at least one second, then checks for the camera on each timer tick. If the location is not
 * ready, it waits for Loading and then starts the same one-second tick wait.
 */
using Injection;
using Locations;
using UnityEngine;

namespace Pirates.Tutorial
{
    public sealed class ShowLocationAction : TutorialAction
    {
        [Inject]
        private LocationModel _locationModel;
        
        [Inject]
        private global::Managers.ITimer _timer;

        private float _endedTime;

        public override void Dispose()
        {
            base.Dispose();

            _locationModel.Loading -= LocationModelOnLoading;
            _timer.TICK -= TimerOnTick;
        }

        public override bool Do()
        {
            if (null != _locationModel.Current && _locationModel.Current && _locationModel.Current.Type != LocationType.Offline && _locationModel.IsValid)
            {
                if (null == Camera.main)
                {
                    // Waits at least one second of Time.time before completing, even if the camera
                    // appears sooner.
                    _endedTime = Time.time + 1.0f;
                    _timer.TICK += TimerOnTick;
                    return false;
                }

                return true;
            }

            _locationModel.Loading += LocationModelOnLoading;
            return false;
        }

        private void LocationModelOnLoading(Location location)
        {
            // A Loading event while the current location is still null is ignored, and the action
            // keeps waiting for the next one.
            if (null == _locationModel.Current)
                return;

            _endedTime = Time.time + 1.0f;
            _timer.TICK += TimerOnTick;
        }

        private void TimerOnTick()
        {
            // The check repeats on every tick until both the one-second wait has passed and a main
            // camera exists.
            if (Time.time >= _endedTime && null != Camera.main)
                Complete(true);
        }
    }

}
