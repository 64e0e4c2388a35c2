// Stand-in for the Adjust SDK's types that the project's own com.adjust.sdk.IAdjust names; no tracking here.
namespace com.adjust.sdk
{
	public class AdjustConfig
	{
	}

	public class AdjustEvent
	{
	}
}
