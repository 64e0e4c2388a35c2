/*
 * Serializable record of stored authorization data: user key, timestamp and auth key.
 */
namespace Pirates.Managers
{
	[System.Serializable]
	public class Auth
	{
		public int UserKey;
		public int TimeStamp;
		public string AuthKey;
	}
}
