/*
 * Tracks, for each map cell, the moment a base's burning state ends, measured on UnscaladeTime.
 */
using System.Collections.Generic;
using Pirates.Managers;

namespace Map
{
    public class BaseInFireManager : Managers.Manager
    {
        private readonly Dictionary<Point, float> _baseInTheFire = new Dictionary<Point, float>();

        public void SetBaseInFire(Point coords)
        {
            // The expiry is set 1800 units of UnscaladeTime ahead; for example, set at 100, it is
            // stored as 1900, and at 1000 the remaining time is 900.
            _baseInTheFire[coords] = UnscaladeTime + 1800f;
        }

        public bool IsBaseInTheFire(Point coords)
        {
            return GetBaseInTheFireTime(coords) > 0;
        }

        public float GetBaseInTheFireTime(Point coords)
        {
            float time;
            if (_baseInTheFire.TryGetValue(coords, out time))
            {
                float c = time - UnscaladeTime;
                return c;
            }

            // Unknown cells give -1. An expired entry gives zero or a negative value but stays
            // stored until Reset clears the dictionary.
            return -1;
        }

        public override void Dispose()
        {
            Reset();

            base.Dispose();
        }

        protected virtual void Reset()
        {
            _baseInTheFire.Clear();
        }
    }
}
