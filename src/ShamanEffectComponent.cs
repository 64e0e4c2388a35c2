/*
 * Shows or hides a lightning particle effect on demand; every other effect hook, including the
 * base damage fire, is overridden to do nothing.
 */
using Locations;
using Common.Utilities;
using UnityEngine;

public class ShamanEffectComponent : LocationObjectEffectComponent {
    [SerializeField]
    ParticleSystem _effectShaman;
    #region implemented abstract members of LocationObjectEffectComponent

    public override void Die(bool withEffect = true) {

    }

    public override void Attack() {

    }

    public override void SetDamageView() {
        
    }

    public override void SetNormalView() {
       
    }

    public override void SetDamageEffect() {
        
    }

    #endregion

    public void StartShowLightening() {
        if (_effectShaman) {
            // The GameObject is activated before Play, and Play(true) and Stop(true) include child
            // particle systems.
            _effectShaman.gameObject.SetActive(true);
            _effectShaman.Play(true);
        }
    }

    public void StopShowLightening() {
        if (_effectShaman) {
            _effectShaman.gameObject.SetActive(false);
            _effectShaman.Stop(true);
        }
    }

}
