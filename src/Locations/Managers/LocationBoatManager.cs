/*
 * Creates boats of a requested type through the injected factory, places each one at a given
 * transform and activates it, and keeps every boat so Dispose can hand the ones still alive back
 * to the factory.
 */
using System.Collections.Generic;
using Injection;
using Locations.Supports;
using UnityEngine;

namespace Locations.Managers
{
    public class LocationBoatManager : LocationManager
    {
        [Inject]
        private LocationObjectFactory Factory;

        private readonly List<LocationBoat> _collection = new List<LocationBoat>();

        private int _objectId;

        public T Add<T>(Transform startPosition, string prefab) where T : LocationBoat
        {
            _objectId++;
            T val = Factory.Instantiate<T>();
            val.SetContent(prefab);
            val.transform.position = startPosition.position;
            // The local rotation is copied, not the world rotation, while the position is taken in
            // world space.
            val.transform.localRotation = startPosition.localRotation;
            val.gameObject.SetActive(value: true);
            _collection.Add(val);
            return val;
        }

        private void RemoveAll()
        {
            foreach (LocationBoat item in _collection)
            {
                // Unity's == reports destroyed objects as null, so boats already destroyed
                // elsewhere are skipped here.
                if (!(item == null))
                {
                    Factory.Dispose(item);
                }
            }
            _collection.Clear();
        }

        public override void Dispose()
        {
            RemoveAll();
        }
    }
}
