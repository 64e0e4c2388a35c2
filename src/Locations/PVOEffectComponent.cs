/*
 * Cannon-derived component whose Attack does nothing. Instead, three public methods, one per gun,
 * spawn the serialized fire prefab at SpawnPoint, SpawnPoint2 or SpawnPoint3 for two seconds,
 * matching that point's position and rotation. Each method logs and returns when the building, the
 * view or its spawn point is missing. Death, damage views and hiding come from the cannon and base
 * components.
 */
using Locations;
using Common.Utilities;
using UnityEngine;
using Pirates.Types;
using Logger = Common.Utilities.Logger;

namespace Locations {
    public class PVOEffectComponent : CannonEffectComponent {

        [SerializeField]
        GameObject _fireEffectPrefab;

        public override void Attack() {
            
        }

        public void ShowFireEffectGun1() {
            if (!LocationBuilding || !LocationBuilding.LocationObjecView || !LocationBuilding.LocationObjecView.SpawnPoint) {
                Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "value is null");
                return;
            }
            AddEffect(LocationBuilding.LocationObjecView.SpawnPoint);
        }

        public void ShowFireEffectGun2() {
            if (!LocationBuilding || !LocationBuilding.LocationObjecView || !LocationBuilding.LocationObjecView.SpawnPoint2) {
                Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "value is null");
                return;
            }
            AddEffect(LocationBuilding.LocationObjecView.SpawnPoint2);
        }

        public void ShowFireEffectGun3() {
            if (!LocationBuilding || !LocationBuilding.LocationObjecView || !LocationBuilding.LocationObjecView.SpawnPoint3) {
                Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "value is null");
                return;
            }
            AddEffect(LocationBuilding.LocationObjecView.SpawnPoint3);
        }

        void AddEffect(Transform transform) {
            if (!_locationEffectLogic && transform) {
                Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "effect logic is null");
                return;
            }

            // The shot is stored in the inherited _fireEffect, replacing the previous reference;
            // while it is set, the base SetDamageEffect spawns no damage fire, and the cannon's
            // Die disposes it.
            _fireEffect = _locationEffectLogic.GetEffectObject(_fireEffectPrefab);

            if (!_fireEffect) {
                Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "effect is null");
                return;
            }

            _fireEffect.LifeTime = 2f;
            _fireEffect.gameObject.transform.position = transform.position;
            _fireEffect.gameObject.transform.rotation = transform.rotation;
        }
    }
}
