/*
 * Delays measurement setup until a user id is known. Setting UserId to the first nonzero value
 * runs Initialize once. Outside the editor, Initialize calls Start, which marks the helper as
 * started and raises INITIALIZE. Waiting event names are read from StorageDataManager under a
 * fixed key.
 */
using System.Collections.Generic;


using Managers;

using UnityEngine;

using System;

using Injection;

using Pirates;
using Pirates.Managers;


using Common.Utilities;

using Utilities;

using Pirates.Types;


namespace Integration
{
	public class MATHelper
	{
		private static string PackegeName = "com.example.mobile.pirates";
		
		private static string EventWaitingKey = "mat_event_waiting_key";		
		
		private static string TuneAdvertiserId = "YOUR_TUNE_ADVERTISER_ID";
		
		private static string TuneConversionKey = "YOUR_TUNE_CONVERSION_KEY";
		
		private readonly StorageDataManager _storageDataManager;
		private bool _started;
		private bool _initialized;
		
		private int _userId;

		private List<string> _waitingEvents;

		private OneListener _initListener = new OneListener();
		
		public MATHelper(StorageDataManager storageDataManager)
		{
			_storageDataManager = storageDataManager;
		}
		
		public event Action INITIALIZE
		{
			add { _initListener.Add(value); }
			remove { _initListener.Remove(value); }
		}
		
		/// <summary>
		/// Only reached from Initialize on a device, so in the editor Started stays false and
		/// INITIALIZE listeners never fire.
		/// </summary>
		private void Start()
		{
			_started = true;
			
			_initListener.Invoke();
		}
		
		public bool Started
		{
			get
			{
				return _started;
			}
		}
		
		private void Initialize()
		{
			if (_initialized) return;
			
			_initialized = true;
			
			if (UnityEngine.Application.isEditor) return;	
				
			Start();
		}
		
		public int UserId
		{
			set
			{	
				// Accepts only the first nonzero id: after UserId = 5, a later UserId = 7 is
				// ignored because _userId is no longer 0. Setting 0 never changes anything.
				if (_userId == 0 && value != 0 && _userId != value) {	
					_userId = value;
					if (_initialized) {
						Debug.Log ("Set Another UserId for Tune = " + _userId);
					} else {
						Initialize ();
					}
				}
			}				
		}
		
		public void MeasureEvent(string eventName) 
		{
		}
		
		public void MeasurePurchaseEvent(string productName, double price, double revenue, string currency)
		{	
		}

		public void OnApplicationResume()
		{
		}

		#region Waiting Events

		private List<string> WaitingEvents
		{
			get{
				// Loaded from storage on first access, with an empty list when nothing is stored.
				// Later reads return that same list.
				if(_waitingEvents == null)
				{
					_waitingEvents = _storageDataManager.Get<List<string>>(EventWaitingKey, new List<string>());
				}
				
				return _waitingEvents;
			}
		}
		
		
		private void ClearWaitingEvents()
		{
		}
		
		private void AddWaitingEvent(string eventName)
		{
		}
		
		#endregion
		private void ReceiveGAIDHandler (bool isEnbled, string gaid)
		{
		}
	}
}
