/*
 * Post window tabs with explicit values: REPORTS 0, DIALOGS 1, SYSTEM 2.
 */
namespace Pirates.UI.Types
{
	public enum PostWindowTab
	{
		REPORTS = 0,
		DIALOGS = 1,
		SYSTEM  = 2
	}
}
