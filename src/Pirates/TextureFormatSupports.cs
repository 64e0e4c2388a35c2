using UnityEngine;

namespace Pirates
{
	/// <summary>
	/// Which compressed texture formats this device's GPU reads, for choosing the bundles' texture format.
	/// </summary>
	public static class TextureFormatSupports
	{
		public static bool ASTC
		{
			get { return SystemInfo.SupportsTextureFormat(TextureFormat.ASTC_RGB_4x4); }
		}

		public static bool ATC
		{
			get { return SystemInfo.SupportsTextureFormat(TextureFormat.ATC_RGB4); }
		}

		public static bool DXT
		{
			get { return SystemInfo.SupportsTextureFormat(TextureFormat.DXT1); }
		}

		public static bool PVRTC
		{
			get { return SystemInfo.SupportsTextureFormat(TextureFormat.PVRTC_RGB4); }
		}

		public static bool ETC2
		{
			get { return SystemInfo.SupportsTextureFormat(TextureFormat.ETC2_RGB); }
		}
	}
}
