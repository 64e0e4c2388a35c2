// Stand-in for the Google Play Games plugin wrapper: no player is ever signed in. A sign-in answers AUTH_FAIL,
// the player's id, name, email and token stay empty, and achievement calls are accepted and do nothing.
using System;

namespace PlayService
{
	public static class PlayGameServices
	{
		public static event Action<string> AUTH_SUCCESS;
		public static event Action AUTH_FAIL;

		public static string PlayerId
		{
			get { return null; }
		}

		public static string Name
		{
			get { return null; }
		}

		public static string Email
		{
			get { return null; }
		}

		public static string Token
		{
			get { return null; }
		}

		public static bool IsConnectedGameApi
		{
			get { return false; }
		}

		public static void EnableDebugLog(bool enable)
		{
		}

		public static void Authentificate(string serverClientId)
		{
			if (AUTH_FAIL != null)
			{
				AUTH_FAIL();
			}
		}

		public static void AuthentificateGameApi(string serverClientId, string email)
		{
			if (AUTH_FAIL != null)
			{
				AUTH_FAIL();
			}
		}

		public static void SignOut()
		{
		}

		public static void ShowAchievements()
		{
		}

		public static void SetStepAchievement(string achievementId, int percent)
		{
		}
	}
}
