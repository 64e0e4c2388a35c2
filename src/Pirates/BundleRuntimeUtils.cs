/*
 * Maps the running platform to the names used to pick manifest entries: a build target for each
 * known platform and, on Android only, the preferred compressed texture format the device
 * supports.
 */
using UnityEngine;

namespace Pirates
{
	public class BundleRuntimeUtils
	{
		public static MobileTextureSubtarget TextureTarget
		{
			get
			{
				// Every platform other than Android keeps Generic.
				var textureTarget = MobileTextureSubtarget.Generic;
				switch (Application.platform)
				{
					case RuntimePlatform.Android:
						// The checks run in a fixed preference order from ASTC down to ETC, so a
						// device supporting several formats gets the earliest one. For example, a
						// device with ATC and ETC2 gets ATC.
						if (TextureFormatSupports.ASTC)
						{
							textureTarget = MobileTextureSubtarget.ASTC;
						} 
						else if (TextureFormatSupports.ATC)
						{
							textureTarget = MobileTextureSubtarget.ATC;
						}
						else if (TextureFormatSupports.DXT)
						{
							textureTarget = MobileTextureSubtarget.DXT;
						} 
						else if (TextureFormatSupports.PVRTC)
						{
							textureTarget = MobileTextureSubtarget.PVRTC;
						}
						else if(TextureFormatSupports.ETC2)
						{
							textureTarget = MobileTextureSubtarget.ETC2;
						}
						else
						{
							textureTarget = MobileTextureSubtarget.ETC;
						}
						break;
				}
				return textureTarget;
			}
		}

		public static BuildTarget BuildTarget
		{
			get
			{
				// Platforms not listed below stay NoTarget.
				var buildTarget = BuildTarget.NoTarget;
				switch (Application.platform)
				{
					case RuntimePlatform.Android:
						buildTarget = BuildTarget.Android;
						break;
					case RuntimePlatform.IPhonePlayer:
						buildTarget = BuildTarget.iOS;
						break;
					case RuntimePlatform.WebGLPlayer:
						buildTarget = BuildTarget.WebGL;
						break;
					case RuntimePlatform.WindowsPlayer:
					// The editor and the player share one target on Windows, and likewise on
					// macOS, so editor runs select the same manifest platform as the matching
					// player build.
					case RuntimePlatform.WindowsEditor:
						buildTarget = BuildTarget.StandaloneWindows;
						break;
					case RuntimePlatform.LinuxPlayer:
						buildTarget = BuildTarget.StandaloneLinuxUniversal;
						break;
					case RuntimePlatform.OSXEditor:
					case RuntimePlatform.OSXPlayer:
						buildTarget = BuildTarget.StandaloneOSXUniversal;
						break;
				}
				return buildTarget;
			}
		}
	}
}
