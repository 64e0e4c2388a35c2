/*
 * Window data for the building info window, holding a building record that is set once at
 * construction and exposed read-only.
 */
using Pirates.Managers;
using Pirates.Records;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace Pirates.UI.WindowsData
{
	public class InfoBuildingWindowData : WindowData
	{
	    private BuildingRecord _record;

	    public InfoBuildingWindowData(BuildingRecord record)
	    {
	        _record = record;
	    }

	    public BuildingRecord BuildingRecord { get { return _record; }}
	}
}
