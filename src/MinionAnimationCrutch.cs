/*
 * Moves a hammer object between two parents in response to animation events. Start remembers the
 * hammer's local offset and subscribes to the mediator; a "PutHammer" event reparents the hammer
 * to the second parent at its current world position, and "TakeHammer" returns it to the original
 * parent at the remembered offset. OnDestroy removes the subscription.
 */
using Injection;
using Locations;
using Locations.Logics;
using MVC.Initializations;
using UnityEngine;

public class MinionAnimationCrutch : MonoBehaviour
{
    [SerializeField] AnimationMediator _animatonMediator;
    [SerializeField] GameObject _hammer;
    [SerializeField] Transform _originParent;
    [SerializeField] Transform _prayParent;
    [SerializeField] private Transform _dustTransform;

    [Inject]
    private LocationModel _locationModel;
    
    private LocationEffectLogic _effectLogic;
    private Vector3 _localPosition;

    private void Start()
    {
        if(_locationModel && _locationModel.Current)
        {
            // Fetched only when the injected model and its current location both exist; otherwise
            // it stays null.
            _effectLogic = _locationModel.Current.Get<LocationEffectLogic>();
        }

        if (_hammer)
        {
            // Captured once, so offsets changed while the hammer is attached elsewhere do not
            // affect where TakeHammer puts it.
            _localPosition = _hammer.transform.localPosition;
        }

        if (_animatonMediator) _animatonMediator.OnCallBackAnimationEvent += OnCallBackAnimationEvent;
    }

    private void OnDestroy()
    {
        if (_animatonMediator) _animatonMediator.OnCallBackAnimationEvent -= OnCallBackAnimationEvent;
    }

    private void OnCallBackAnimationEvent(string obj)
    {
        switch (obj)
        {
            case "PutHammer":
                PullHammer();
                break;
            case "TakeHammer":
                TakeHammer();
                break;
            default:
                break;
        }
    }
    
    private void ShowDust()
    {
    }

    private void PullHammer()
    {
        if (!_hammer || !_prayParent) return;
        var pos = _hammer.transform.position;
        _hammer.transform.parent = _prayParent;
        _hammer.transform.position = pos;
    }

    public void TakeHammer()
    {
        if (!_hammer || !_originParent) return;
        _hammer.transform.parent = _originParent;
        _hammer.transform.localPosition = _localPosition;
    }
}
