
/*
 * Client-side item actions: None, the zero default, or OpenRewardWindow at 1.
 */
namespace Records.Initialization
{
	public enum ItemClientActionType
	{
		None,
		OpenRewardWindow
	}
}
