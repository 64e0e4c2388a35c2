/*
 * Sends the device info and user init requests to the server, then returns whatever the base Do
 * returns.
 */
using Injection;
using Net;
using Net.Summary;

namespace Pirates.Managers
{
	public class ActionChecksumInitUser : Actions.ActionBase
	{
		[Inject]
		ServerRequestManager _serverRequestManager;

		public ActionChecksumInitUser()
			:base()
		{ 
			
		}
		
		public override bool Do()
		{
			_serverRequestManager.deviceInfo();
			_serverRequestManager.initUserInfo();
			return base.Do();
		}
	}
}
