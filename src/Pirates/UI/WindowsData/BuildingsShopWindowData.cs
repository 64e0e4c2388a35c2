/*
 * Window data in one of two modes: built with an int, it holds a BuildingId and SwitchOnlyTab
 * false; built with a string, it holds a TabId and SwitchOnlyTab true.
 */
using Pirates.Managers;

namespace Pirates.UI.WindowsData
{
	public class BuildingsShopWindowData : WindowData
	{
		int _buildingId;
		string _tabId;
		bool _switchOnlyTab;

		public BuildingsShopWindowData(int id)
		{
			_buildingId = id;
			_switchOnlyTab = false;
		}

		public BuildingsShopWindowData(string tabId)
		{
			_tabId = tabId;
			_switchOnlyTab = true;
		}

        public bool SwitchOnlyTab { get { return _switchOnlyTab; } }
	    public int BuildingId { get { return _buildingId; } }
        public string TabId { get { return _tabId; } }
	}
}
