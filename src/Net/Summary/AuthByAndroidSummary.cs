/*
 * Android login payload: device id, Android id and its availability, client info.
 */
using Pirates.Net.Summary;

namespace Net.Summary
{
	public class AuthByAndroidSummary
	{
		public string deviceId;

		public string androidId;

		public ClientInfoSummary clientInfo;

		public bool androidIdAvailable;
	}
}
