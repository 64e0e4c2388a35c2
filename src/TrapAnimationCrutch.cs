/*
 * Listens for animation callbacks from an AnimationMediator and, on an "Attack" event, moves the
 * linked view back to its resting height. The handler is subscribed in Start and removed in
 * OnDestroy.
 */
using Locations;
using UnityEngine;

public class TrapAnimationCrutch : MonoBehaviour
{
    [SerializeField]
    private LocationObjectView _view;

    [SerializeField]
    private AnimationMediator _animationMediator;

    private void Start ()
    {
        if (_animationMediator)
        {
            _animationMediator.OnCallBackAnimationEvent += OnCallBackAnimationEvent;
        }
    }

    private void OnDestroy ()
    {
        // If no mediator was assigned in the inspector, the component on this GameObject is looked
        // up so the handler can still be removed.
        _animationMediator = _animationMediator ?? GetComponent<AnimationMediator> ();

        if (_animationMediator)
            _animationMediator.OnCallBackAnimationEvent -= OnCallBackAnimationEvent;
    }

    private void OnCallBackAnimationEvent (string obj)
    {
        if (obj == "Attack")
        {
            SetNormailHeigth ();
        }
    }

    public void SetNormailHeigth ()
    {
        if (!_view)
        {
            Common.Utilities.Logger.LogFormat ("<color=olive><size=15><b>{0}</b></size></color>", "_view is null");
            return;
        }

        var pos = _view.transform.position;
        // Only Y changes, X and Z stay put. The height is the view's default Y when it asks for
        // one, otherwise 0.
        pos.y = _view.UseDefaultY ? _view.DefaultY : 0;
        _view.transform.position = pos;
    }
}
