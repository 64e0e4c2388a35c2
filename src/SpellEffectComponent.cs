/*
 * Changes an object's look for spell states. An aggression view swaps every renderer to a given
 * shader and color, a heal effect follows the object, and the normal view restores the saved
 * shaders and the default color. The original shaders are captured once, the first time they are
 * needed. The effect logic is resolved lazily from the current location.
 */
using Locations;
using Common.Utilities;
using UnityEngine;
using System.Linq;

public class SpellEffectComponent : MonoBehaviour {
    [SerializeField]
    Renderer[] _renderers;
    [SerializeField]
    Shader _agressionShader;
    [SerializeField]
    Color _argressionColor = Color.red;
    [SerializeField]
    Color _defaultColor = Color.white;
    [SerializeField]
    GameObject _healEffect;

    EffectComponent _hialEffectComponent;

    LocationEffectLogic _effectLogic;

    [Injection.Inject]
    private LocationModel _locationModel;

    LocationEffectLogic LocationEffectLogic {
        get {
            if (!_effectLogic && _locationModel.Current) {
                _effectLogic = _locationModel.Current.Get<LocationEffectLogic>();
            }
            return _effectLogic;
        }
    }

    Shader[] _originShaders;
    Shader[] OriginShaders {
        get {
            if (_originShaders == null) {
                GetOriginShaders();
            }
            return _originShaders;
        }
    }

    public void SetFrozenView() {
        
    }

    /// <summary>
    /// A heal effect already held gets 0.5 s to finish before a new one replaces it, so repeated
    /// calls do not pile up lasting effects.
    /// </summary>
    public void SetHialView() {
        if (!LocationEffectLogic) {
            return;
        }

        if (_hialEffectComponent) {
            _hialEffectComponent.LifeTime = 0.5f;
        }

        _hialEffectComponent = LocationEffectLogic.GetEffectObject(_healEffect);

        if (!_hialEffectComponent) {
            return;
        }

        // float.MaxValue effectively never counts down; the effect lasts until SetNormalView
        // shortens it to 0.5 s.
        _hialEffectComponent.LifeTime = float.MaxValue;
        _hialEffectComponent.transform.parent = transform;
        _hialEffectComponent.transform.position = transform.position;
    }

    public void SetAggresionView() {
        if (_renderers == null) {
            return;
        }

        // Shaders must be saved before they are overwritten; otherwise the aggression shader would
        // be recorded as the original.
        if (_originShaders == null) {
            GetOriginShaders();
        }

        foreach (var item in _renderers) {
            // Reading Renderer.material gives each renderer its own material instance, so these
            // changes do not touch the shared material asset.
            if (item == null || !item.material) {
                continue;
            }
            item.material.shader = _agressionShader;
            item.material.color = _argressionColor;
        }
    }

    public void SetNormalView() {
        if (_renderers == null || OriginShaders == null) {
            return;
        }
        for (int i = 0; i < _renderers.Length; i++) {
            if (_renderers[i] == null || _renderers[i].material == null) {
                continue;
            }
            if (i >= 0 && i < OriginShaders.Length) {
                _renderers[i].material.shader = OriginShaders[i];
            }
            _renderers[i].material.color = _defaultColor;
        }

        if (_hialEffectComponent) {
            _hialEffectComponent.LifeTime = 0.5f;
        }
    }

    void GetOriginShaders() {
        if (_renderers == null) {
            return;
        }
        var originShaders = _renderers.Where(i => i != null && i.material != null).Select(i => i.material.shader);
        _originShaders = originShaders.ToArray();
    }
}
