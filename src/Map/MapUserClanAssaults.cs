/*
 * Exposes the player's clan assaults as AssaultClanData, with list and single-assault change
 * events backed by OneListener instances.
 */
using MVC.Initializations;
using Pirates.Managers;
using Pirates.Managers.Data;
using Locations.Logics;
using Records;
using System.Collections.Generic;
using System;

namespace Map
{
	public sealed class MapUserClanAssaults : IInitialize
	{
		#region events

		public event Action MARCHES_CHANGED {
			add { _marchesChangedListener.Add (value); }
			remove { _marchesChangedListener.Remove (value); }
		}

		public event Action<AssaultClanData> MARCH_CHANGED {
			add { _marchChangedListener.Add (value); }
			remove { _marchChangedListener.Remove (value); }
		}

		private readonly OneListener _marchesChangedListener = new OneListener ();
		private readonly OneListener<AssaultClanData> _marchChangedListener = new OneListener<AssaultClanData> ();

		#endregion

		#region Dependencies

		[Injection.Inject]
		private Pirates.Managers.OfflineManager _offlineManager;
		#endregion

		public bool HasStorm
		{
			get
			{
				// Always returns false.
				return false;
			}
		}

		public override void Dispose ()
		{
		}
		
		/// <summary>
		/// Returns the offline manager's assaults when one is injected; otherwise it returns a
		/// fresh empty list, so callers never get null.
		/// </summary>
		public System.Collections.Generic.List<AssaultClanData> GetAllAssaults()
		{
			if (_offlineManager != null)
				return _offlineManager.GetAllAssaults();
			MVC.Log.NotImplementedException();
			return new List<AssaultClanData>();
		}
	}
}
