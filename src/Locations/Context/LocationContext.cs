/*
 * Location-scoped context that builds the shared Context base with null.
 */
using UnityEngine;

namespace Locations.Context
{
    public class LocationContext : global::Context.Context
    {
        public LocationContext()
            : base(null)
        {
        }
    }
}
