/*
 * Particle-effect variant of a location object. Its radius scales every ParticleSystem on the
 * object and its children, relative to the previous radius. The radius read at Start is set again
 * in OnDestroy, which scales the particles back.
 */
using UnityEngine;

namespace Locations
{
    public class LocationSpellView : LocationObjectView
    {
        [SerializeField, HideInInspector]
        float _radius;
        public float Radius
        {
            get
            {
                return _radius;
            }
            set
            {
                // Zero or negative radii become 0.1, so the stored radius stays positive.
                value = value <= 0 ? 0.1f : value;

                // Scaling is relative: going from radius 2 to 4 gives 2, doubling current sizes.
                // With _radius still 0 there is nothing to scale relative to, so the ratio is 1.
                _changeValue = _radius > 0 ? value / _radius : 1f;
                _radius = value;

                UpdateRadius();
            }
        }

        float _changeValue;
        float _originRadius;

        void UpdateRadius()
        {
            // Outside play mode the radius is stored, but no particles change.
            if (!UnityEngine.Application.isPlaying)
                return;

            var effect = gameObject.GetComponent<ParticleSystem>();
            SetParticlesScale(effect, _changeValue);

            // GetComponentsInChildren includes the root, which was scaled above, so it is skipped here.
            var childEffects = transform.GetComponentsInChildren<ParticleSystem>();
            foreach (var childEffect in childEffects)
            {
                if (childEffect == effect)
                    continue;
                SetParticlesScale(childEffect, _changeValue);
            }
        }

        void SetParticlesScale(ParticleSystem particleEffect, float changeValue)
        {
            if (particleEffect == null)
            {
                Common.Utilities.Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "particle effect is null");
                return;
            }

            // Sizes multiply cumulatively: going from radius 2 to 4 doubles startSize, and going
            // from 4 back to 2 halves it.
            particleEffect.startSize *= changeValue;

            var renderer = particleEffect.GetComponent<ParticleSystemRenderer>();
            if (renderer)
            {
                renderer.lengthScale *= changeValue;
                renderer.velocityScale *= changeValue;
            }
        }

        void Start()
        {
            _originRadius = _radius;
        }

        void OnDestroy()
        {
            // Setting the radius back scales the particles by original over current, for example 2
            // / 4 = 0.5.
            Radius = _originRadius;
        }
    }
}
