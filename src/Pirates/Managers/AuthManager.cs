/*
 * Tracks whether the client is authorized and persists the Auth record in CacheManager under the
 * key Auth. Success, Lost and ReAuth set the flag and then fire SUCCESS, LOST or RE_AUTH. ReAuth
 * clears the flag and deletes the stored record before firing, so listeners already see no saved
 * auth.
 */
using System;

using UnityEngine;

using Injection;

namespace Pirates.Managers {
	public class AuthManager
	{
		public AuthManager ()
		{
		}

		[Inject]
		private CacheManager _cacheManager;

		/// <summary>
		/// Set only by Success, Lost and ReAuth; starts false.
		/// </summary>
		private bool _authorized = false;

		private readonly OneListener _lostListener = new OneListener();
		public event Action LOST
		{
			add
			{
				_lostListener.Add (value);
			}
			remove
			{
				_lostListener.Remove (value);
			}
		}

		private readonly OneListener _successListener = new OneListener();
		public event Action SUCCESS
		{
			add
			{
				_successListener.Add (value);
			}
			remove
			{
				_successListener.Remove (value);
			}
		}

		private readonly OneListener _reauthListener = new OneListener();
		public event Action RE_AUTH
		{
			add
			{
				_reauthListener.Add (value);
			}
			remove
			{
				_reauthListener.Remove (value);
			}
		}

		public bool Authorized
		{
			get
			{
				return _authorized;
			}
		}

		public Auth GetAuth()
		{
			// Returns null when no Auth has been stored.
			return _cacheManager.Get<Auth>("Auth", null);
		}

		public void SaveAuth(Auth auth)
		{
			_cacheManager.Set ("Auth", auth, false);
		}

		public void DeleteAuth()
		{
			_cacheManager.Delete ("Auth");
		}

		/// <summary>
		/// Protected virtual so subclasses can change how each event is raised; the public methods
		/// update the flag first.
		/// </summary>
		protected virtual void OnLost()
		{
			_lostListener.Invoke ();
		}

		protected virtual void OnSuccess()
		{
			_successListener.Invoke ();
		}

		protected virtual void OnReAuth()
		{
			_reauthListener.Invoke ();
		}

		public void ReAuth()
		{
			_authorized = false;
			DeleteAuth ();
			OnReAuth ();
		}

		public void Success()
		{
			_authorized = true;
			OnSuccess ();
		}

		public void Lost()
		{
			_authorized = false;
			OnLost ();
		}
	}
}
