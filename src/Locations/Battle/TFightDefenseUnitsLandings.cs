/*
 * A list of landing handlers that runs ActionPerStep on each handler in insertion order, once per
 * call.
 */
using System.Collections.Generic;

namespace Locations.Battle
{
    public class TFightDefenseUnitsLandings : List<TFightDefenseUnitsLandingBase>
    {
        public virtual void ActionPerStep()
        {
            // Uses the List enumerator, so adding or removing handlers during a step makes
            // MoveNext throw InvalidOperationException.
            using (List<TFightDefenseUnitsLandingBase>.Enumerator enumerator = GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    TFightDefenseUnitsLandingBase lng = enumerator.Current;
                    lng.ActionPerStep();
                }
            }
        }
    }
}
