/*
 * Chooses and drives the active social service. Services register in two static maps, by id and by
 * prefix, shared by all instances. LoginById detaches the previous service, picks the one
 * registered under the id or falls back to a new SimpleSocialService, and initializes it. On
 * success it raises OnSucess, requests app users, and sends the friends' uids to the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Injection;
using UnityEngine;
using Common.Utilities;

using Net;

namespace Integration
{
	public class SocialManager
	{
		[Inject]
		public ServerRequestManager _serverRequestManager;	
		protected static Dictionary<int, SocialServiceBase> serviceId = new Dictionary<int, SocialServiceBase>();
		protected static Dictionary<string, SocialServiceBase> servicePrefix = new Dictionary<string, SocialServiceBase>();

		private static SocialServiceBase currentService;
		private static object parameters;
		
		private int socialId;
		private readonly OneListener<string, int> _onError = new OneListener<string, int>();
		private readonly OneListener _onSucess = new OneListener();
		
		public event Action<string, int> OnError
		{
			add { _onError.Add(value); }
			remove { _onError.Remove(value); }
		}
		
		public event Action OnSucess
		{
			add { _onSucess.Add(value); }
			remove { _onSucess.Remove(value); }
		}
		
		public static void Register(SocialServiceBase service)
		{
			// Registering a second service with the same id or prefix replaces the first.
			serviceId[service.Id] = service;
			servicePrefix[service.Prefix] = service;
		}
		public static SocialServiceBase Service
		{
			get
			{
				return currentService;
			}
		}
		
		
		public void Dispose()
		{
			
		}

		public void Initialize() {
			LoginById(0);
		}

		public void LoginById(int id)
		{
			socialId = id;
			
			// Unhooking first stops the old service's later callbacks from reaching this manager.
			if (currentService != null)
			{
				currentService.OnInitializeError -= OnInitializeError;
				currentService.OnInitializeSuccess -= OnInitializeSuccess;
				
				currentService = null;
			}
			
			SocialServiceBase service;
			
			serviceId.TryGetValue(socialId, out service);
			
			if (service == null)
			{
				InitializeSimpleService("unregistered social service by", socialId, 3);
				return;
			}
			
			currentService = service;			
			// Handlers are attached before Initialize because SimpleSocialService raises success
			// from inside Initialize. If they were attached afterwards, that event would be
			// missed.
			currentService.OnInitializeError += OnInitializeError;
			currentService.OnInitializeSuccess += OnInitializeSuccess;
			
			currentService.Initialize();
		}
		
		private void InitializeSimpleService(string message, int socialId, int code)
		{
			currentService = new SimpleSocialService();
			currentService.OnInitializeError += OnInitializeError;
			currentService.OnInitializeSuccess += OnInitializeSuccess;
			currentService.Initialize();
		}
		
		private void OnInitializeSuccess()
		{
			_onSucess.Invoke();
			
			// Subscribed before GetAppUsers for the same reason: a service may raise OnGetFriends
			// synchronously.
			currentService.OnGetFriends += OnGetFriendsHandler;
			
			currentService.GetAppUsers();
		}
		
		private void OnInitializeError()
		{
			_onError.Invoke("initialize error", 4);
		}
		

		
		// events from service
		
		private void OnGetFriendsHandler()
		{
			// When nothing was injected, the friends list is not sent.
			if (_serverRequestManager != null)
			{
				_serverRequestManager.updateFriends(currentService.FriendsIds.ToArray());
			}
		}
	}
}
