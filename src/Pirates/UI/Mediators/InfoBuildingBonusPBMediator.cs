/*
 * Progress-bar mediator whose SetBuilding returns without updating the view, whether or not a
 * building is passed. The bar therefore keeps whatever Mediate set.
 */
using Injection;
using Pirates.Mediators;
using Pirates.Records;
using UnityEngine;
using Utilities;
using Pirates.Managers;

namespace Pirates.UI.Mediators
{
    public class InfoBuildingBonusPBMediator : InfoBuildingProgressBarBaseMediator
    {
        [Inject]
        private BuffManager _buffManager;

        public InfoBuildingBonusPBMediator()
        {
        }

        public override void SetBuilding(BuildingRecord currentBuilding)
        {
            if(currentBuilding == null) return;
        }
    }
}
