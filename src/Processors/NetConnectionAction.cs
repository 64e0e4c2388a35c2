/*
 * Connection events Connect, Close and Error; Connect is 0 and thus the default.
 */
namespace Processors
{
	public enum NetConnectionAction
	{
		Connect,
		Close,
		Error
	}
}
