/*
 * The info/upgrade window view. It exposes its top, conditional, parameters and change-type
 * sections for callers to fill, and builds the window title from a building name and level.
 */
using Pirates.UI.Mediators;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class InfoUpgradeWindowView : BaseWindowView, IInfoUpgradeView
    {
        [SerializeField] private InfoUpgradeTopContainerView _topContainerView;
        [SerializeField] private InfoUpgradeConditionalContainerView _conditionalContainerView;
        [SerializeField] private InfoUpgradeParametersContainerView _parametersContainerView;
        [SerializeField] private InfoUpgradeChangeTypeContainerView _changeTypeContainerView;
        
        public InfoUpgradeTopContainerView TopContainerView => _topContainerView;

        public InfoUpgradeConditionalContainerView ConditionalContainerView => _conditionalContainerView;

        public InfoUpgradeParametersContainerView ParametersContainerView => _parametersContainerView;

        public InfoUpgradeChangeTypeContainerView ChangeTypeContainerView => _changeTypeContainerView;

        public GameObject MovinNewUserContainer { get; }
        public Text MovinNewUserText { get; }

        /// <summary>
        /// Adds the level only when it is positive: ("Dock", 3) gives "Dock 3", while level 0 or a
        /// negative level gives "Dock".
        /// </summary>
        public void SetBuildingNameAndLevel(string buildingName, int buildingLevel = 0) {
            if (buildingLevel > 0) {
                TitleLabel = buildingName + " " + buildingLevel;
            } else {
                TitleLabel = buildingName;
            }
        }
    }
}
