/*
 * Effect component for cannon-type buildings. Attack fires the cannon effect at the view's spawn
 * point. Die disposes any held damage fire, shows the broken building and places an explosion
 * chosen by level at the building center. Damage and normal views swap materials as the building
 * component does, and the delayed HideObjectView also shortens the smoke effect if one is held.
 */
using UnityEngine;

namespace Locations {
    public class CannonEffectComponent : LocationObjectEffectComponent {

        EffectComponent _smokeEffect;

        protected override void Initialize() {
            SetNormalView();
        }

        #region implemented abstract members of LocationObjectEffectComponent

        public override void Attack() {
            if (_locationEffectLogic && LocationBuilding && LocationBuilding.LocationObjecView) {
                _locationEffectLogic.ShowCannonFireEffect(LocationBuilding.LocationObjecView.SpawnPoint);
            }
        }

        public override void Die(bool withEffect = true) {
            if (!_locationEffectLogic || !LocationBuilding) {
                return;
            }

            if (_fireEffect) {
                _locationEffectLogic.DisposeEffect(_fireEffect);
            }

            _locationEffectLogic.ShowBrokenBuilding(LocationBuilding);

            EffectComponent explosions = _locationEffectLogic.GetExplosionsProps(LocationBuilding.Level);

            // Unlike the building version, the explosion keeps the center's height and gets no
            // bastion scaling.
            if (explosions) {
                explosions.WillFallDown = false;
                explosions.gameObject.transform.localScale = Vector3.one;
                explosions.gameObject.transform.position = LocationBuilding.PositionCenter;
            }

            // The view is hidden after _hideObjectDelay seconds (0.1 by default) through a
            // name-based Invoke.
            Invoke("HideObjectView", _hideObjectDelay);
        }

        public override void SetDamageView() {
            if (!_locationEffectLogic || !LocationBuilding || !LocationBuilding.LocationObjecView) {
                return;
            }

            LocationBuilding.LocationObjecView.SetDamageView(_locationEffectLogic.BuildingDamageShader, _locationEffectLogic.BuildDecalTexture);
        }

        public override void SetNormalView() {
            if (LocationBuilding && LocationBuilding.LocationObjecView) {
                LocationBuilding.LocationObjecView.gameObject.SetActive(true);
                LocationBuilding.LocationObjecView.SetNormalView();
            }

            _smokeEffect = null;
        }

        #endregion

        protected override void HideObjectView() {
            base.HideObjectView();

            if (_smokeEffect) {
                _smokeEffect.LifeTime = 0.1f;
            }
        }
    }
}
