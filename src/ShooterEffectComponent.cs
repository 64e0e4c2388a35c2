/*
 * Spawns a one-second shooter fire effect at the view's SpawnPoint (left) or SpawnPoint2 (right),
 * copying that point's position and rotation. All effect hooks inherited from the base are
 * overridden to do nothing, so this component adds no death or damage visuals.
 */
using Locations;
using UnityEngine;
using Common.Utilities;
using Logger = Common.Utilities.Logger;

public class ShooterEffectComponent : LocationObjectEffectComponent {

    [Injection.Inject]
    private LocationModel _locationModel;

    [SerializeField]
    LocationObjectView _objView;

    EffectComponent _effectFireShooter;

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

    public void ShowLeftEffect() {
        if (!_objView || !_objView.SpawnPoint) {
            Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "obj view is null");
            return;
        }
        ShowEffect(_objView.SpawnPoint);
    }

    public void ShowRightEffect() {
        if (!_objView || !_objView.SpawnPoint2) {
            Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "obj view is null");
            return;
        }
        ShowEffect(_objView.SpawnPoint2);
    }

    void ShowEffect(Transform spawTransform) {
        
        // If injection left the effect logic unset, it is fetched from the current location and
        // stored in the inherited field, so later shots skip the lookup; with no current location
        // the shot is logged and dropped.
        if (!_locationEffectLogic) {
            if (_locationModel.Current) {
                _locationEffectLogic = _locationModel.Current.Get<LocationEffectLogic>();
            }
            if (!_locationEffectLogic) {
                Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "_locationEffectLogic is null");
                return;
            }
        }

        // Each shot replaces the held reference; earlier effects keep the lifetime they were
        // given.
        _effectFireShooter = _locationEffectLogic.GetEffectFireShooter();
        if (!_effectFireShooter) {
            Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "effect is null");
            return;
        }

        _effectFireShooter.LifeTime = 1f;

        _effectFireShooter.transform.position = spawTransform.position;
        _effectFireShooter.transform.rotation = spawTransform.rotation;
    }
}
