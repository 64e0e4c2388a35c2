/*
 * Keeps a speed-up effect attached to a location object's view. The effect is taken once from the
 * injected effect logic, parented under the current view with a small upward offset, and
 * re-parented whenever the object raises VIEW_UPDATED. Dispose unsubscribes and shortens the
 * effect's LifeTime to 0.1 rather than destroying it here.
 */
using Common.Utilities;
using Injection;
using UnityEngine;
using Logger = Common.Utilities.Logger;

namespace Locations.Components
{

    public class BoostComponent: LocationObjectComponent
    {

        [Inject]
        LocationEffectLogic _locationEffectLogic;

        public float RemainingTime { get; set; }
        public float FinishTime;

        EffectComponent _speedUpEffect;
        /// <summary>
        /// Lifts the effect 0.02 units above the view's origin in local space.
        /// </summary>
        readonly Vector3 effectPosition = new Vector3(0, 0.02f, 0);

        protected override void Initialize()
        {

            AddSpeedUpEffect();

            if (LocationObject)
            {
                LocationObject.VIEW_UPDATED += HandleVIEW_UPDATED;
            }
        }

        private void HandleVIEW_UPDATED(LocationObject obj)
        {
            AddSpeedUpEffect();
        }

        public override void Dispose()
        {
            if (LocationObject)
            {
                LocationObject.VIEW_UPDATED -= HandleVIEW_UPDATED;
            }

            if (_speedUpEffect)
            {
                _speedUpEffect.LifeTime = 0.1f;
            }
        }

        /// <summary>
        /// Does nothing until both the object and its view exist. The cached effect is reused, so
        /// repeated view updates move the same effect instead of asking for another.
        /// </summary>
        private void AddSpeedUpEffect()
        {
            if (!LocationObject ||
                !LocationObject.LocationObjecView)
            {
                return;
            }

            if (!_locationEffectLogic)
            {
                Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "effect logic is null");
                return;
            }

            if (!_speedUpEffect)
            {
                _speedUpEffect = _locationEffectLogic.GetSpeedUpEffect();
            }

            if (!_speedUpEffect)
            {
                Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "effect is null");
                return;
            }

            _speedUpEffect.transform.parent = LocationObject.LocationObjecView.transform;
            _speedUpEffect.transform.localPosition = effectPosition;
        }
    }
}
