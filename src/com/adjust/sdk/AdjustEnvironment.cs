/*
 * Adjust SDK environment: Sandbox is 0 and the default, Production is 1.
 */
namespace com.adjust.sdk
{
	public enum AdjustEnvironment
	{
		Sandbox = 0,
		Production = 1
	}
}
