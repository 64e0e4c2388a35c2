using Injection;
using Pirates.Actions;
using Pirates.Managers.Actions;
using UnityEngine;
using Net;
using Records.Initialization;

namespace Pirates.Managers
{
	public class ActionCheckBaseInfo : ActionBase
	{
		[Inject]
		CacheManager _cacheManager;

		[Inject]
		NetListener _netListener;
		
		[Inject]
		ServerRequestManager _serverRequestManager;

		readonly string _targetBaseInfo;

		public ActionCheckBaseInfo(global::Net.Summary.CheckSumsSummary data)
			:base()
		{
			_targetBaseInfo = data.basicInfo;
		}

		public override bool Do()
		{
#if !UNITY_EDITOR || FORCE_GET_INITIALIZATION
			InitializationRecord basicInfo = null;

			try
			{
				CheckSum checkSumCache = _cacheManager.CheckSum;

				bool checkSumCacheValid = checkSumCache != null
					&& !string.IsNullOrEmpty(checkSumCache.baseInfo)
					&& _cacheManager.HasInitialization
					&& (basicInfo = _cacheManager.Initialization) != null;

				if(_cacheManager.IsValidCache && checkSumCacheValid)
				{
					if(_targetBaseInfo == checkSumCache.baseInfo && basicInfo.guides != null)
					{
						AddAction(new ActionInitialization(basicInfo));

						return true;
					}
				}

				_netListener.Subscribe("initialization").RECEIVE += ListenInitialization;
				_serverRequestManager.getBasicInfo();
			}
			catch(System.Exception ex)
			{
				Debug.LogError(ex);

				_netListener.Subscribe("initialization").RECEIVE += ListenInitialization;
				_serverRequestManager.getBasicInfo();
			}
#endif
			return false;
		}

		private void ListenInitialization(object commandData)
		{
			_netListener.Subscribe("initialization").RECEIVE -= ListenInitialization;

			InitializationRecord basicInfo = (InitializationRecord)commandData;

			_cacheManager.Initialization = basicInfo;

			_cacheManager.CheckSum = new CheckSum{ baseInfo = _targetBaseInfo };

			AddAction(new ActionInitialization(basicInfo));

			Complete(true);
		}
	}
}
