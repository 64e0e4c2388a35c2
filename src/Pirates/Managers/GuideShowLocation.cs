/*
 * A guide step that completes once a location other than the offline one is current and valid and
 * a main camera exists. When both hold on Do, it succeeds at once. Otherwise it waits for the
 * location model's Loading event, then polls on each tick until a second has passed and a camera
 * is up.
 */
using Injection;
using Locations;
using UnityEngine;

namespace Pirates.Managers
{
    /// <summary>
    /// Waits until a location other than the offline one is shown and its camera is up for a
    /// second, so the guide's arrows have something to point at.
    /// </summary>
    public sealed class GuideShowLocation : GuideAction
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
                    // The location is ready but there is no camera yet: wait at least one second,
                    // then for the camera.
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
            // A Loading call with no current location is ignored, and the subscription is kept for
            // the next one.
            if (null == _locationModel.Current)
                return;

            _locationModel.Loading -= LocationModelOnLoading;
            _endedTime = Time.time + 1.0f;
            _timer.TICK += TimerOnTick;
        }

        private void TimerOnTick()
        {
            if (Time.time >= _endedTime && null != Camera.main)
            {
                _timer.TICK -= TimerOnTick;
                Complete(true);
            }
        }
    }
}
