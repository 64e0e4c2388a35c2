/*
 * Holds the userKey, authTS and authKey that userAuth sends, plus isNewAppUser.
 */
using UnityEngine;

namespace Net.Summary
{
	public class UserAuthInfoSummary
	{
		public int userKey;

		public int authTS;

		public string authKey;

		public bool isNewAppUser;
	}
}
