/*
 * Pools location game objects through GameObjectPoolFactory, passing the pool root straight to it.
 */
using UnityEngine;
using Utilities;

namespace Locations
{
    public class LocationPoolFactory : GameObjectPoolFactory
    {
        public LocationPoolFactory(GameObject poolGameObject)
            : base(poolGameObject)
        {
        }
    }
}
