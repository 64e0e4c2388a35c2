/*
 * Shows a building's attack range from its record, either as one value or as a "min-max" span,
 * with each bound divided by 8.
 */
using Locations;

namespace Pirates.UI.Mediators
{
	public class BuildingRadiusTBMediator : InfoUpgardeTextMediatorBase
	{
		public BuildingRadiusTBMediator()
		{

		}

		public override void SetBuilding(LocationBuilding currentBuilding)
		{
			if (currentBuilding == null)
			{
				return;
			}

            var info_record = currentBuilding.BuildingInfo;
            float floatVal_Max = info_record.maxRange / 8f;
            float floatVal_Min = info_record.minRange / 8f;

            // A zero minimum shows only the maximum. For example, ranges of 16 and 40 give "2-5",
            // while 0 and 40 give "5".
            if (floatVal_Min == 0)
            {
                _view.SetParameterText(floatVal_Max.ToString());
            }
            else
            {
                _view.SetParameterText(floatVal_Min + "-" + floatVal_Max);
            }
		}
	}
}
