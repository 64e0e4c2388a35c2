/*
 * Boat placed on a location, which adds a BoatComponent at initialization and loads its view by
 * type name.
 */
using UnityEngine;
using Pirates;

namespace Locations
{
	public class LocationBoat : LocationObject
	{
		public LocationBoat()
		{
		}

		protected override void Initialize()
		{
			BoatComponent = GetOrAddComponent<BoatComponent>();
		}

		public void SetContent(string type)
		{
			LoadView(type, false);
		}

		public BoatComponent BoatComponent
		{
			get;
			private set;
		}

		protected override void AttachViewToParent(GameObject view)
		{
			base.AttachViewToParent(view);

			// Gives the attached view identity local rotation, so it takes its parent's
			// orientation.
			if (LocationObjecView)
			{
				LocationObjecView.transform.localRotation = Quaternion.identity;
			}
		}
	}
}
