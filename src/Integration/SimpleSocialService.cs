/*
 * Fallback social service with id 0 and no prefix. It reports initialize success and an empty
 * friends list synchronously, inside the calling method.
 */
using Injection;
using UnityEngine;

namespace Integration
{
	public class SimpleSocialService : SocialServiceBase
	{

		public SimpleSocialService()
		{
			id = 0;
			prefix = string.Empty;
		}
		
		public override void Initialize()
		{
			base.Initialize();
			_onInitializeSuccess.Invoke();
		}
		
		public override void GetAppUsers()
		{
			OnGetFriends();
		}
		
		
		private void OnGetFriends()
		{
			_onGetFriends.Invoke();;
		}
	}
}
