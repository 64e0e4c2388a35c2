/*
 * Account window view that holds its three tabs and tab bar as public fields, sets its title, and
 * lists localized fields from all children, inactive ones included.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
	public sealed class PersonalAccountWindowView : LocalizedWindowView
	{
		public ProfileAccountTabView ProfileAccountTabView;
		public StatisticsAccountTabView StatisticsAccountTabView;
		public InfoAccountTabView InfoAccountTabView;
		public TabBarComponent TabBar;

		public void SetBuildingNameAndLevel(string buildingName, int buildingLevel = 0)
		{
			// A level of 0 or below omits the number, e.g. ("Hall", 3) gives "Hall 3" and ("Hall")
			// gives "Hall".
			if (buildingLevel > 0)
			{
				this.TitleLabel = buildingName + " " + buildingLevel;
			}
			else
			{
				this.TitleLabel = buildingName;
			}
		}

		public override IEnumerable<ALocalizedField> LocalizedFields
		{
			get { return GetComponentsInChildren<ALocalizedField>(true); }
		}
	}
}
