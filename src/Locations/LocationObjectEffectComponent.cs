/*
 * Base for effect components on location objects. Subclasses supply death, attack and the damaged
 * or normal view, while this class handles the damage fire effect, the upgrade progress glow, the
 * level-up effect and hiding the view. Effects come from the injected LocationEffectLogic. The
 * fire and progress effects are held in fields so each is spawned once and later ended by
 * shortening its LifeTime. A hit starts the fire, and LateUpdate ends it after four seconds
 * without another hit.
 */
using Locations.Components;
using UnityEngine;
using Common.Utilities;
using Injection;
using Pirates.Types;
using Logger = Common.Utilities.Logger;

namespace Locations {
    public abstract class LocationObjectEffectComponent : LocationObjectBehaviour {
        [RangeAttribute(0f, 5f), SerializeField]
        protected float _hideObjectDelay = 0.1f;
        [SerializeField]
        GameObject _progressEffect;
        [SerializeField]
        GameObject _idleResourceComponent;

        [Inject]
        protected LocationEffectLogic _locationEffectLogic;

        /// <summary>
        /// This is null when there is no object or when it is not a LocationBuilding, so the
        /// building-only paths below do nothing for other objects.
        /// </summary>
        protected LocationBuilding LocationBuilding {
            get {
                return LocationObject ? LocationObject as LocationBuilding : null;
            }
        }

        protected EffectComponent _fireEffect;
        protected float _effFireBuildingOffSet = 0.5f;
        float _timeLastAttack = -1;

        EffectComponent _effectComponent;

        #region implemented abstract members of BasePoint

        public abstract void Die(bool whitEffect = true);

        public abstract void Attack();

        public abstract void SetDamageView();

        public abstract void SetNormalView();

        #endregion

        public virtual void SetDamageEffect() {
            // Every hit refreshes the timestamp even when a fire effect already exists, which
            // keeps the fire alive under continued attack.
            _timeLastAttack = Time.time;

            if (_locationEffectLogic
                && !_fireEffect
                && LocationBuilding
                ) {

                // if we have b. hut than width is 1
                int width = LocationBuilding.BuildingId == (int)BuildingType.Bastion ? 1 : LocationBuilding.Size.width;

                // The width picks the size of fire effect requested; if none comes back, the hit
                // is still timed but no fire appears.
                _fireEffect = _locationEffectLogic.GetFireBuildingEffect(width);
                if (!_fireEffect) {
                    Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "fireEffect is null");
                    return;
                }

                Vector3 position = LocationBuilding.PositionCenter;
                float height = LocationBuilding.LocationObjecView ? LocationBuilding.LocationObjecView.ModelHeight : position.y;

                position.y = 1;
                _fireEffect.transform.position = position;
            }
        }

        public void HideDamegeEffect() {
            if (!_fireEffect) {
                return;
            }
            // Shortening to 0.1 s and dropping the reference lets SetDamageEffect spawn a new fire
            // on the next hit.
            _fireEffect.LifeTime = 0.1f;
            _fireEffect = null;
        }

        protected virtual void HideObjectView() {
            if (!LocationObject) {
                return;
            }

            if (LocationObject.LocationObjecView) {
                LocationObject.LocationObjecView.gameObject.SetActive(false);
            }

            SetDefaultCarpetView();
        }

        public virtual void ShowProgressEffect(bool flag, float time = 0) {
            // Turning the glow off also brings the idle resource object back.
            if (!flag) {
                if (_effectComponent) {
                    _effectComponent.LifeTime = 0.1f;
                    _effectComponent = null;
                }

                // for tower of wisdom
                if (_idleResourceComponent) {
                    if (!_idleResourceComponent.activeSelf) {
                        _idleResourceComponent.SetActive(true);
                    }
                }
                return;
            }

            // The glow is created only while none is held, so later calls with a new time do not
            // change its LifeTime.
            if (!_effectComponent && _locationEffectLogic && LocationBuilding && LocationBuilding.LocationObjecView && LocationBuilding.LocationObjecView.Model && _progressEffect) {
                _effectComponent = _locationEffectLogic.GetEffectObject(_progressEffect);

                if (_effectComponent) {
                    _effectComponent.transform.parent = LocationBuilding.LocationObjecView.Model.transform;
                    _effectComponent.transform.localPosition = LocationBuilding.LocationObjecView.SpeedUpGlowEffectPosition;
                    _effectComponent.LifeTime = time;
                }
            }

            // for tower of wisdom
            if (_idleResourceComponent) {
                // Progress time above 1000 hides the idle resource object: time 1200 hides it, and
                // time 600 shows it.
                if (time > 1000) {
                    if (_idleResourceComponent.activeSelf) {
                        _idleResourceComponent.SetActive(false);
                    }
                } else {
                    if (!_idleResourceComponent.activeSelf) {
                        _idleResourceComponent.SetActive(true);
                    }
                }
            }
        }

        public virtual void ShowLevelUpEffect() {
            if (LocationBuilding && LocationBuilding.LocationObjecView) {
                // The effect is chosen by building size, lives 2 s and is parented to the view so
                // it moves with it.
                EffectComponent effect = _locationEffectLogic.GetLevelUpEffect(LocationBuilding.Size);
                if (!effect) {
                    return;
                }
                effect.LifeTime = 2f;
                effect.transform.parent = LocationBuilding.LocationObjecView.transform;
                effect.transform.localPosition = LocationBuilding.LocationObjecView.SpeedUpResourceEffectPosition;
            }
        }

        void LateUpdate() {
            if (_timeLastAttack < 0) {
                return;
            }

            // Example: a hit at t = 10 s and another at 12 s mean the fire ends on the first frame
            // where Time.time reaches 16 s; before any hit the timestamp is -1 and nothing runs.
            if (Time.time - _timeLastAttack >= 4f) {
                HideDamegeEffect();
            }
        }

        protected void SetDefaultCarpetView() {
            if (LocationBuilding) {
                LocationCarpet carpet = LocationBuilding.GetComponent<LocationCarpet>();

                if (carpet) {
                    carpet.SetDefaultCarpet();
                }
            }
        }
    }
}
