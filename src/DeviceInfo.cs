/*
 * Reports the running client's identity and build details from Unity's platform and system info.
 * The viewer id comes from the injected connection on web players and from the device on iPhone
 * and Android, and is empty on any other platform.
 */
using System;
using Net;
using Utilities;
using Injection;
using UnityEngine;

[Serializable]
public class DeviceInfo
{
	[Inject]
	private NetConnection _netConnection;

	public string ViewerId
	{
		get
		{
			switch (Application.platform)
			{
				case RuntimePlatform.OSXWebPlayer: 
				case RuntimePlatform.WindowsWebPlayer: 
					return _netConnection.DeveloperId;

				case RuntimePlatform.IPhonePlayer:
				case RuntimePlatform.Android:
					return DeviceUtilities.GetDeviceId();

				default:
					return string.Empty;
			}
		}
	}

	public string DeviceName
	{
		get { return SystemInfo.deviceModel; }
	}

	public string ClientVersion
	{
		get { return Application.version; }
	}

	/// <summary>
	/// Android and iPhone each get their own fixed code; every other platform gives 0.
	/// </summary>
	public int ClientPlatform
	{
		get
		{
			switch (Application.platform)
			{
				case RuntimePlatform.Android:
					return 5;

				case RuntimePlatform.IPhonePlayer:
					return 7;
			}

			return 0;
		}
	}

	public void Reset()
	{

	}
}
