/*
 * Forwards activation, Clear, Stop and Play to every particle system in the public ParticleSystems
 * list, skipping null entries. The list itself must be assigned, since each method loops over it
 * directly.
 */
using UnityEngine;

namespace Locations.Components {
    public class ResimulateParticleComponent : MonoBehaviour {
        public ParticleSystem[] ParticleSystems;

        public void SetActive(bool value) {
            foreach (var p in ParticleSystems) {
                if (p != null) {
                    p.gameObject.SetActive(value);
                }
            }
        }

        public void Clear() {
            foreach (var p in ParticleSystems) {
                if (p != null) {
                    // Clear removes particles already emitted without stopping the system.
                    p.Clear();
                }
            }
        }

        public void Stop() {
            foreach (var p in ParticleSystems) {
                if (p != null) {
                    p.Stop();
                }
            }
        }

        public void Play() {
            foreach (var p in ParticleSystems) {
                if (p != null) {
                    p.Play();
                }
            }
        }
    }
}
