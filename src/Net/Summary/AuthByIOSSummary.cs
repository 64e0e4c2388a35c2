/*
 * iOS login payload: device id, ifa string and client info.
 */
using Pirates.Net.Summary;

namespace Net.Summary
{
	public class AuthByIOSSummary
	{
		public string deviceId;

		public string ifa;

		public ClientInfoSummary clientInfo;
	}
}
