/*
 * External-service login payload: platform id, device id, token, viewer id, advertise id, client
 * info.
 */
using Pirates.Net.Summary;
using Pirates.Types;

namespace Net.Summary
{
	public class AuthByServiceSummary
	{
		public AuthServiceType platformId;

		public string deviceId;

		public string token;

		public string viewerId;

		public string advertiseId;

		public bool advertiseIdAvailable;

		public ClientInfoSummary clientInfo;
	}
}
