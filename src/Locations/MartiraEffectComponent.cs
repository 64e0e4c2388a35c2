/*
 * Works like the cannon component, except that its attack calls ShowMortiraFireEffect at the
 * view's spawn point instead of the cannon fire effect.
 */
using UnityEngine;
using Common.Utilities;
using Pirates.Types;

namespace Locations {
    public class MartiraEffectComponent : CannonEffectComponent {

        public override void Attack() {
            if (_locationEffectLogic && LocationBuilding && LocationBuilding.LocationObjecView) {
                _locationEffectLogic.ShowMortiraFireEffect(LocationBuilding.LocationObjecView.SpawnPoint);
            }
        }
    }
}
