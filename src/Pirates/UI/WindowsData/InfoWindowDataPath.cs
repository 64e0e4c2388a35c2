/*
 * Two info window data sources: FROM_LOCATION at 0 and FROM_GARRISON at 1.
 */
namespace Pirates.UI.WindowsData
{
	public enum InfoWindowDataPath
	{
		FROM_LOCATION,
		FROM_GARRISON
	}
}
