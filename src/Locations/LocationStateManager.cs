/*
 * Narrows the dispatcher's current, previous and next states to LocationState; the getters return
 * null if the underlying state is some other State type.
 */
using MVC;
using Pirates;
using UnityEngine;
using UnityEngine.Events;

namespace Locations
{
    public class LocationStateManager : StateDispatcher
    {
        public new LocationState Current
        {
            get { return base.Current as LocationState; }
            set { base.Current = value; }
        }

        public new LocationState Previous
        {
            get { return base.Previous as LocationState; }
        }

        public new LocationState Next
        {
            get { return base.Next as LocationState; }
        }
    }
}
