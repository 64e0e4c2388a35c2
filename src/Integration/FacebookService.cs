/*
 * Implements a play service over the Facebook Unity SDK. Initialize starts the SDK only when it is
 * not yet initialized, and Authenticate requests read permissions. The login callback keeps the
 * access token and then asks the Graph API for the user's id and name. Those two values are cached
 * in fields and mirrored into StorageDataManager, so the constructor reloads them on the next run
 * and IsAuthenticated reads the stored name. AUTHENTICATE_CHANGE fires only after id and name
 * arrive, AUTHENTICATE_ERROR fires when login fails or yields no token, and SignOut clears
 * storage, fields and the SDK session.
 */
using Pirates;
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using Injection;
using Pirates.Managers;
using Pirates.Types;
using UnityEngine;
using Utilities;
using Facebook.Unity;

namespace Integration
{
	public class FacebookService : IPlayService
	{
		private readonly StorageDataManager _storageDataManager;
		
		public FacebookService(StorageDataManager storageDataManager)
		{
			_storageDataManager = storageDataManager;
			// Restores the last saved identity, so PlayerId and PlayerName have values before any
			// new login completes.
			_playerId = _storageDataManager.Get<string>(Constants.StorageDataKeys.FacebookUserId);
			_playerName = _storageDataManager.Get<string>(Constants.StorageDataKeys.FacebookUserName);
		}

		private string _playerId;
		private string _playerName;
		private string _token;

		private OneListener _authenticateChangeListener = new OneListener();
		public event Action AUTHENTICATE_CHANGE
		{
			add
			{
				_authenticateChangeListener.Add(value);
			}
			remove
			{
				_authenticateChangeListener.Remove(value);
			}
		}

		private OneListener _errorListener = new OneListener();
		public event Action AUTHENTICATE_ERROR
		{
			add
			{
				_errorListener.Add(value);
			}
			remove
			{
				_errorListener.Remove(value);
			}
		}
		
		public void Initialize()
		{
			if (!FB.IsInitialized)
			{
				FB.Init(InitCallback, OnHideUnity);
			}
		}
		
		public void Authenticate(AuthTargetType authTarget)
		{	
			// Clearing first means a token left from an earlier login cannot pass the empty-token
			// check in LoginCallback when the SDK supplies none.
			_token = null;
			var permissions = new List<string>(){ "public_profile", "user_friends" };
			FB.LogInWithReadPermissions(permissions, LoginCallback);
		}
		
		public void SignOut()
		{
			_storageDataManager.Delete(Constants.StorageDataKeys.FacebookUserId);
			_storageDataManager.Delete(Constants.StorageDataKeys.FacebookUserName);
			_token = null;
			_playerId = null;
			_playerName = null;
			FB.LogOut();
		}
		
		public bool IsAuthenticated
		{
			get
			{
				// Reads storage, not the SDK session, so it stays true across restarts until
				// SignOut runs or an empty name from the profile request deletes the key.
				return _storageDataManager.Has(Constants.StorageDataKeys.FacebookUserName);
			}
		}
		#region IPlayService implementation
		
		public string PlayerId
		{
			get
			{
				return _playerId;
			}
			private set
			{
				_playerId = value;
				// A null or empty value deletes the stored key instead of saving an empty string.
				if (string.IsNullOrEmpty(value))
				{
					_storageDataManager.Delete(Constants.StorageDataKeys.FacebookUserId);
				}
				else
				{
					_storageDataManager.Set(Constants.StorageDataKeys.FacebookUserId, value);
				}
			}
		}
		
		public string PlayerName
		{
			get
			{
				return _playerName;
			}
			private set
			{
				_playerName = value;
				if (string.IsNullOrEmpty(value))
				{
					_storageDataManager.Delete(Constants.StorageDataKeys.FacebookUserName);
				}
				else
				{
					_storageDataManager.Set(Constants.StorageDataKeys.FacebookUserName, value);
				}
			}
		}
		
		public string AuthToken
		{
			get
			{
				return _token;
			}
		}
		
		public AuthServiceType AuthServiceType
		{
			get
			{
				return AuthServiceType.Facebook;
			}
		}

		#endregion

		private void LoginCallback(ILoginResult result)
		{
			// The result argument is not inspected; the SDK's logged-in flag and its current
			// access token decide success.
			if (FB.IsLoggedIn)
			{
				
				var aToken = AccessToken.CurrentAccessToken;
				if (aToken != null) _token = aToken.TokenString;
				
				Debug.Log("AccessToken.CurrentAccessToken is " + (string.IsNullOrEmpty(_token) ? "empty" : "set"));
				if (string.IsNullOrEmpty(_token))
				{
					Debug.Log("[FacebookService][LoginCallback] token null");
					_errorListener.Invoke();
					return;
				}

				Debug.Log("LoginCallback");
				// Success is reported later, from UserNameCallback, once the profile request
				// returns.
				UpdateUserName();
			}
			else
			{
				_errorListener.Invoke();
			}
		}
		
		public void UpdateUserName()
		{
			if (FB.IsLoggedIn)
			{
				FB.API("me?fields=id,name", Facebook.Unity.HttpMethod.GET, UserNameCallback);
			}
		}

		private void UserNameCallback(IGraphResult result)
		{
			Debug.Log("UserNameCallback");
			
			// A missing result dictionary ends here without raising either event.
			if (result.ResultDictionary == null)
				return;
			string id;
			Facebook.Unity.Utilities.TryGetValue(result.ResultDictionary, "id", out id);
			string name;
			Facebook.Unity.Utilities.TryGetValue(result.ResultDictionary, "name", out name);
			
			// Assigning through the properties rather than the fields also writes both values to
			// storage.
			PlayerId = id;
			PlayerName = name;
			
			_authenticateChangeListener.Invoke();
		}
		private void InitCallback()
		{
		}

		private void OnHideUnity(bool isGameShown)
		{
		}
		public void SaveAuth()
		{
		}
		public void CancelAuth()
		{
		}
	}
}
