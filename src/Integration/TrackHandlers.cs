/*
 * Turns player profile changes into milestone calls on MobileTrackedManager. Initialize subscribes
 * to the profile's level, creation-time and clan events when both injected references test true.
 * It also subscribes to the social service's successful initialization when a service exists.
 */
using Common.Utilities;
using Injection;
using JetBrains.Annotations;

namespace Integration
{
	public class TrackHandlers
	{
		[Inject]
		private PlayerProfile _playerProfile;
		[Inject]
		private MobileTrackedManager _trackedManager;
		private SocialManager _socialManager;

		[Inject]
		private MobileTrackedManager _mobileTrackedManager;

		public void Initialize()
		{
			if (_playerProfile && _trackedManager)
			{
				_playerProfile.PlayerInfo.LEVEL += LevelHandler;
				_playerProfile.PlayerInfo.CREATE_TIME += CreateTimeHandler;
				_playerProfile.PlayerInfo.CLAN_ID += ClanIdHandler;
			}
			if (SocialManager.Service != null)
			{
				SocialManager.Service.OnInitializeSuccess += SocialInitialized;
			}
		}

		private void SocialInitialized()
		{
			if (SocialManager.Service == null)
			{
				return;
			}
			// Only a service whose Id equals 3 leads to FacebookFirstLogin.
			if (SocialManager.Service.Id == 3)
			{
				_mobileTrackedManager.FacebookFirstLogin();
			}
		}

		private void ClanIdHandler(int clanId)
		{
			if (clanId != 0)
			{
				_trackedManager.JoinOrCreateAlliance();
			}
		}

		private void CreateTimeHandler(int createTime)
		{
			// The values are seconds: 86400 up to below 172800 is the second day, and 604800 up to
			// below 691200 is the eighth. For example, 90000 triggers Day1Retention only.
			if (createTime >= 86400 && createTime < 172800)
			{
				_trackedManager.Day1Retention();
			}
			if (createTime >= 604800 && createTime < 691200)
			{
				_trackedManager.Day7Retention();
			}
		}

		private void LevelHandler(int level)
		{
			// Both checks run, so a level of 10 or more fires both milestones on each level
			// change.
			if (level >= 5)
			{
				_trackedManager.ReachesFifthLevelCount();
			}
			if (level >= 10)
			{
				_trackedManager.ReachesTenthLevelCount();
			}
		}
	}
}
