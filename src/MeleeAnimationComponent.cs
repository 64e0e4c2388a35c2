/*
 * Plays "Idle" on start, then switches to "Idle1" after the animator has sat in "Idle" for a
 * random time. LateUpdate checks the current state every frame. Entering Idle arms a deadline, and
 * leaving Idle disarms it, so every return to Idle rolls a fresh wait.
 */
using Locations;
using UnityEngine;

public class MeleeAnimationComponent : UnitAnimationComponent
{
    [SerializeField]
    private int _attacTypeQuantity = 3;
    [SerializeField]
    private AnimationMediator _currentAnimator;

    [SerializeField]
    private bool _useRandomIdleFun = true;

    private bool _isIdleStart;
    /// <summary>
    /// These bound the random wait in seconds. min defaults to 0, so waits fall between 0 and 10.
    /// </summary>
    private float min;
    private float max = 10f;
    private float _timeToFunAnimation;

    public void StartIdleFun()
    {
        if (Animator)
        {
            Animator.Play("IdleFun");
        }
    }

    // Use this for initialization
    void Start ()
    {
        if (_currentAnimator)
        {
            _currentAnimator.Play("Idle");
        }
    }

    void LateUpdate ()
    {
        IdleFunHandler();
    }

    protected override AnimationMediator GetAnimator ()
    {
        if (!_currentAnimator)
        {
            _currentAnimator = gameObject.GetComponentInChildren<AnimationMediator> ();
        }
        return _currentAnimator;
    }

    private void IdleFunHandler()
    {
        if (!_useRandomIdleFun)
        {
            return;
        }

        var currentState = GetCurrentStateInfo();
        if (currentState == null)
        {
            return;
        }

        if (currentState.name == "Idle")
        {
            if (!_isIdleStart)
            {
                _isIdleStart = true;
                // Unscaled time keeps the wait running while the time scale changes. For example,
                // entering Idle at 100 s with a roll of 4 gives a deadline of 104 s.
                _timeToFunAnimation = Time.unscaledTime + Random.Range(min, max);
            }
            else
            {
                if (Time.unscaledTime >= _timeToFunAnimation)
                {
                    if (Animator)
                    {
                        Animator.Play("Idle1");
                    }
                }
            }
        }
        else
        {
            // Playing "Idle1" moves the state away from Idle, so this branch resets the flag and
            // the next Idle rolls a new delay.
            if (_isIdleStart)
            {
                _isIdleStart = false;
                _timeToFunAnimation = 0;
            }
        }
    }
}
