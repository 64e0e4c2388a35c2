/*
 * Keeps ResourceId in step with the building's resource id whenever its location object raises
 * CHANGE, subscribing in Initialize and unsubscribing in Dispose.
 */
using System;
using Pirates;
using UnityEngine;
using Pirates.Managers;
using Locations.Logics;

namespace Locations.Components
{
	public class ResourceComponent : LocationBuildingComponent
	{
		/// <summary>
		/// Guards Dispose so the handler is removed and base.Dispose runs only once even if Dispose
		/// is called again.
		/// </summary>
		private bool _disposed;
		private readonly OneListener<float> _changeListener = new OneListener<float>();

		public ResourceComponent ()
		{
		}

		protected override void Initialize ()
		{
			base.Initialize ();
			LocationObject.CHANGE += ChangeHandler;
			_disposed = false;
		}

		public int ResourceId {
			get;
			set;
		}

		void ChangeHandler (LocationObject locationObject)
		{
			var locationBuilding = (LocationBuilding)locationObject;
			ResourceId = locationBuilding.BuildingInfo.resourceId;
		}

		public override void Dispose ()
		{
			if (!_disposed) {
				LocationObject.CHANGE -= ChangeHandler;
				base.Dispose ();
				_disposed = true;
			}
		}

		public event System.Action<float> CHANGE
		{
			add
			{
				_changeListener.Add (value);
			}
			remove
			{
				_changeListener.Remove (value);
			}
		}
	}
}
