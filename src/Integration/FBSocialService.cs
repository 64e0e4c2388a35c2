/*
 * Social service registered under id 3 and prefix "fb". Initialize only sets up the base state,
 * and OnLoggedIn raises the initialize-success event.
 */
using Injection;
using UnityEngine;

namespace Integration
{
	public class FBSocialService : SocialServiceBase
	{
		[Inject]
		private PlayerProfile _playerProfile;

		public FBSocialService() {
			id = 3;
			prefix = "fb";
		}

		public override void Initialize() {
			base.Initialize();
		}

		public override void GetAppUsers() {
            return;
		}

		void SetInit()
		{

		}

		void OnHideUnity(bool isGameShown) {
		}

		void OnLoggedIn() {
			_onInitializeSuccess.Invoke();
		}

	}
}
