/*
 * Progress-bar mediator that shows level-1 hitpoints against max-level hitpoints and prints the
 * level-1 value, clearing the second bar, separator and second text.
 */
using Pirates;
using Pirates.Mediators;
using Pirates.Records;
using Pirates.UI.Mediators;
using UnityEngine;

namespace Pirates.UI.Mediators
{
    public class InfoBuildingHealthPBMediator : InfoBuildingProgressBarBaseMediator
    {
        public InfoBuildingHealthPBMediator() : base()
        {
        }

        public override void SetBuilding(BuildingRecord buildingRecord)
        {
            // Nothing happens until Mediate has assigned a view, so SetBuilding called before
            // Mediate or after Unmediate changes nothing.
            if (this._view != null)
            {
                if (buildingRecord == null) return;

                BuildingLevelRecord settings = buildingRecord.GetLevel(1);
                BuildingLevelRecord maxLevelSettings = buildingRecord.GetLevel(buildingRecord.MaxLevel);
                // For example, 300 hitpoints at level 1 and 1200 at max fill a quarter of the bar.
                float progress = (float)settings.hitpoints / maxLevelSettings.hitpoints;
                this._view.SetProgressBarValue(progress);
                this._view.SetFirstText(settings.hitpoints.ToString());
                this._view.SetSeparatorChar(string.Empty);
                this._view.SetSecondText(string.Empty);
                this._view.SetSecondProgressBarValue(0F);
            }
        }
    }
}
