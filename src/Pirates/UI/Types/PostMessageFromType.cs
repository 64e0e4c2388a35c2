/*
 * Message directions: INPUT 0, the default, and OUTPUT 1.
 */
namespace Pirates.UI.Types
{
	public enum PostMessageFromType
	{
		INPUT,
		OUTPUT,
	}
}
