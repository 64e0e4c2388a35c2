/*
 * Handles visuals for the object it sits on when outside callers ask. It spawns a two-second
 * effect at a spawn point, and it hides or shows the object's model renderer, shadow object and
 * sparkle. The location effect logic is looked up lazily from the injected location model's
 * current location and cached once found.
 */
using Locations;
using Common.Utilities;
using Injection;
using UnityEngine;
using Logger = Common.Utilities.Logger;

public class KamikadzeAnimationCrutch : MonoBehaviour {

    [Inject]
    private LocationModel _locationModel;
    [SerializeField]
    LocationObjectView _locationObjectView;
    [SerializeField]
    GameObject _sparkle;
    [SerializeField]
    GameObject _effect;
    [SerializeField]
    Transform _spawnPoint;
    LocationEffectLogic _locationEffectLogic;

    LocationEffectLogic LocationEffectLogic {
        get {
            // While nothing is cached it retries the lookup on each access, so calls made before a
            // location is current just get null; _locationModel must already be injected, since it
            // is read without a check.
            if (!_locationEffectLogic && _locationModel.Current) {
                _locationEffectLogic = _locationModel.Current.Get<LocationEffectLogic>();
            }
            return _locationEffectLogic;
        }
    }

    public void ShowEffect() {
        if (!LocationEffectLogic) {
            Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "effect logic is null");
            return;
        }
        EffectComponent componen = LocationEffectLogic.GetEffectObject(_effect);
        if (!componen) {
            return;
        }
        componen.LifeTime = 2f;
        componen.transform.position = _spawnPoint.position;
    }

    /// <summary>
    /// Turns off the model renderer, the GameObject held in UseCustomShadow and the sparkle,
    /// skipping unassigned references.
    /// </summary>
    public void HideView() {
        if (_locationObjectView) {
            _locationObjectView.ModelRenderer.enabled = false;
            if (_locationObjectView.UseCustomShadow) {
                _locationObjectView.UseCustomShadow.SetActive(false);
            }
        }
        if (_sparkle) {
            _sparkle.SetActive(false);
        }
    }

    public void ShowView() {
        if (_locationObjectView) {
            _locationObjectView.ModelRenderer.enabled = true;
            if (_locationObjectView.Shadow) {
                _locationObjectView.Shadow.SetActive(true);
            }
        }
        if (_sparkle) {
            _sparkle.SetActive(true);
        }
    }
    
}
