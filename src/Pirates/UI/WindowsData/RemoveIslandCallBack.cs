/*
 * Parameterless void delegate type; callers invoke it with no arguments and get no result.
 */
namespace Pirates.UI.WindowsData
{
	public delegate void RemoveIslandCallBack();
}
