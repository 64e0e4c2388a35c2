/*
 * Opening data for the personal account window, adding the tab to show on top of
 * InfoUpgradeWindowData. The three constructors match the base ones for a building array, a single
 * building, or a single building with needLevelToBack.
 */
namespace Pirates.UI.WindowsData
{
	public sealed class PersonalAccountWindowData : InfoUpgradeWindowData
	{
		public PersonalAccountWindowTab Tab;

		public PersonalAccountWindowData(Locations.LocationBuilding[] building, PersonalAccountWindowTab tab, bool closeAsBack = false) : base(building, closeAsBack)
		{
			Tab = tab;
		}

		public PersonalAccountWindowData(Locations.LocationBuilding building, PersonalAccountWindowTab tab, bool closeAsBack = false) : base(building, closeAsBack)
		{
			Tab = tab;
		}

		public PersonalAccountWindowData(Locations.LocationBuilding building, PersonalAccountWindowTab tab, int needLevelToBack) : base(building, needLevelToBack)
		{
			Tab = tab;
		}

	}
}
