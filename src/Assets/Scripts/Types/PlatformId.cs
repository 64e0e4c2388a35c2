namespace Assets.Scripts.Types
{
	/// <summary>
	/// The platform an account is bound to, as the server names it in binding replies and price
	/// records.
	/// </summary>
	public enum PlatformId
	{
		NONE = 0,
		ANDROID = 1,
		IOS = 2,
		FACEBOOK = 3
	}
}
