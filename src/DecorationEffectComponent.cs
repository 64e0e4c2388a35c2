/*
 * On death, spawns the serialized die effect at the decoration's position with a three-second
 * lifetime. It can also show or hide an extra stone object. Attack and both view changes do
 * nothing for decorations.
 */
using UnityEngine;
using Locations;
using Common.Utilities;

public class DecorationEffectComponent : LocationObjectEffectComponent {

    #region implemented abstract members of LocationObjectEffectComponent

    [SerializeField]
    GameObject _dieEffect;
    [SerializeField, Tooltip("Stone that stops waterfall")]
    GameObject _stoneWaterFalls;

    public override void Die(bool whitEffect = true) {
        // Without the injected effect logic or a die prefab there is nothing to spawn, so Die
        // returns without an effect.
        if (!_locationEffectLogic || !_dieEffect) {
            return;
        }

        EffectComponent effect = _locationEffectLogic.GetEffectObject(_dieEffect);
        if (!effect) {
            return;
        }

        effect.LifeTime = 3f;
        Vector3 position = this.transform.position;
        effect.transform.position = position;
    }

    public override void Attack() {
        
    }

    public override void SetDamageView() {
        
    }

    public override void SetNormalView() {
        
    }

    #endregion
    public void ShowAdditionalElement(bool show) {
        if (!_stoneWaterFalls) {
            return;
        }
        _stoneWaterFalls.SetActive(show);
    }
}
