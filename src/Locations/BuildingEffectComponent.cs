/*
 * Effect component for buildings: it plays or stops the building's resource particle systems and
 * switches the view between normal and damaged materials. On death it shows the broken building
 * and an explosion chosen by building level. Death schedules HideObjectView after
 * _hideObjectDelay, and this override also cuts short any fire effect still held.
 */
using Pirates.Types;
using UnityEngine;

namespace Locations {
    public class BuildingEffectComponent : LocationObjectEffectComponent {

        [SerializeField]
        ParticleSystem[] _resourceEffects;

        readonly float _bastionScaleFactor = 1.6f;

        EffectComponent _expEffect;
        EffectComponent _piecesEffect;

        protected override void Initialize() {
            SetNormalView();
        }

        void Start() {
            SetActiveResourceEffects(false);
        }

        /// <summary>
        /// Play(true) also starts child systems; each system is started or stopped before its
        /// GameObject is switched, and null entries are skipped.
        /// </summary>
        public void SetActiveResourceEffects(bool flag) {
            if (_resourceEffects == null) {
                return;
            }
            foreach (var item in _resourceEffects) {
                if (!item) {
                    continue;
                }

                if (flag) {
                    item.Play(flag);
                } else {
                    item.Stop();
                }

                item.gameObject.SetActive(flag);
            }
        }

        #region implemented abstract members of LocationObjectEffectComponent

        // attack effect
        public override void Attack() {
            
        }

        // die effect (buildings effect)
        public override void Die(bool whitEffect = true) {
            if (!_locationEffectLogic || !LocationBuilding) {
                return;
            }

            // breaked building
            if (whitEffect) {
                _locationEffectLogic.ShowBrokenBuilding(LocationBuilding);
            }

            // bum effect
            EffectComponent explosions = _locationEffectLogic.GetExplosionsProps(LocationBuilding.Level);

            // The explosion goes at the building center but on the ground (y = 0), with its scale
            // reset and sinking turned off; a bastion gets 1.6 times the scale, e.g. (1.6, 1.6,
            // 1.6).
            if (explosions) {
                Vector3 position = LocationBuilding ? LocationBuilding.PositionCenter : LocationObject.LocationObjecView.transform.position;

                position.y = 0f;
                explosions.gameObject.transform.position = position;
                explosions.gameObject.transform.localScale = Vector3.one;
                explosions.WillFallDown = false;

                if (LocationBuilding.Type == BuildingType.Bastion) {
                    explosions.gameObject.transform.localScale *= _bastionScaleFactor;
                } else {
                    explosions.gameObject.transform.localScale = Vector3.one;
                }
            }

            // Invoke finds the method by its name string, so renaming HideObjectView would
            // silently stop the view from being hidden.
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

            // Only the reference is dropped, not the effect's lifetime, so the next
            // SetDamageEffect can spawn a fresh fire effect.
            _fireEffect = null;
        }

        #endregion

        protected override void HideObjectView() {
            base.HideObjectView();

            if (_fireEffect) {
                _fireEffect.LifeTime = 0.1f;
            }
        }
    }
}
