/*
 * Inherits the capacity mediator unchanged, so it shows the same resource icon and capacity ratio.
 */
using Pirates;
using Pirates.Records;
using Pirates.Mediators;
using Utilities;
using Pirates.UI.Mediators;

namespace Pirates.UI.Mediators
{
    public class InfoBuildingCapacityUnitPBMediator : InfoBuildingCapacityPBMediator
    {
        public InfoBuildingCapacityUnitPBMediator()
        {
        }
    }
}
