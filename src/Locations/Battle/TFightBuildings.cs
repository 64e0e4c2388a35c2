/*
 * Typed actor list that holds fight buildings as TFightBuildingBase.
 */
namespace Locations.Battle
{
    public class TFightBuildings : TFightActorsList< TFightBuildingBase >
    {
        
    }
}
