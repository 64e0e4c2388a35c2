/*
 * Client device details attached to auth payloads: platform, device name, advertising id, locale,
 * ip, versions, RAM, screen dimensions, GPU, referrer.
 */
using Pirates;
using Pirates.Net.Summary;
using UnityEngine;

namespace Net.Summary
{
	public class ClientInfoSummary
	{
		public int platformId;

		public string platformVersion;

		public string deviceName;

		public string deviceAdvertisingId;

		public string deviceLocale;

		public string ip;

		public string clientVersion;

		public int ramSize;

		public int dimensionX;

		public int dimensionY;

		public string gpuType;

		public string referrer;
	}
}
