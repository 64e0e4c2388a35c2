namespace Pirates.Types
{
	/// <summary>
	/// The platform the client tells the server it runs on; Android and iOS have the numbers
	/// DeviceInfo.ClientPlatform sends, the web player that of the Facebook canvas.
	/// </summary>
	public enum ClientPlatformType
	{
		WEB_GL		= 0x03,
		ANDROID		= 0x05,
		IOS			= 0x07
	}
}
