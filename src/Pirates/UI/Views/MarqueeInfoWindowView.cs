/*
 * Info window holding the account and navigator tabs, a tab bar and a bottom container, with a
 * title built from a building name and level.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
	public sealed class MarqueeInfoWindowView : LocalizedWindowView
	{
		public InfoAccountTabView InfoAccountTabView;

		public MapNavigatorTabView MapNavigatorTabView;

		public TabBarComponent TabBar;

		public InfoUpgradeChangeTypeContainerView BottomContainer;

		public void SetBuildingNameAndLevel(string buildingName, int buildingLevel = 0)
		{
			// The level is appended only when positive: ("Fort", 3) gives "Fort 3", while level 0
			// or below gives "Fort".
			if (buildingLevel > 0)
				TitleLabel = buildingName + " " + buildingLevel;
			else
				TitleLabel = buildingName;
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			// Runs on every enable, so the navigator tab is passed to AddContainer each time the
			// window becomes active.
			AddContainer(MapNavigatorTabView);
		}

		public override IEnumerable<ALocalizedField> LocalizedFields
		{
			// Passing true includes inactive children, so fields in hidden tabs are returned too.
			// The search runs again on each get.
			get { return GetComponentsInChildren<ALocalizedField>(true); }
		}
	}
}
