/*
 * Actor list of fight units, with a linear lookup by unit id and owner.
 */
using Pirates;
using Pirates.Records;

namespace Locations.Battle
{
    public class TFightUnits : TFightActorsList<TFightUnitBase>
    {
        public TFightUnitBase GetByUnitId(int unitId, int ownerId)
        {
            foreach (var unit in this)
            {
                // Only TFightUnit entries can match, and the first match is returned; null is
                // returned if none matches.
                var u = unit as TFightUnit;
                if (u != null && u.ActorId == unitId && u.OwnerId == ownerId)
                {
                    return u;
                }
            }

            return null;
        }
    }
}
