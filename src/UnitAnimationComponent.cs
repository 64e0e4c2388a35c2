/*
 * Drives a unit's animations through an AnimationMediator: run, idle, attack, death, landing, and
 * sinking and hiding after death. Initialize resolves the mediator, taken from the unit if there
 * is one or otherwise from the children. It also subscribes to the unit's VIEW_UPDATED event so a
 * landing that could not start is retried; Dispose unsubscribes. A dead flag set by Die blocks
 * idle, attack and run until Dispose clears it. Idle and Attack hand off to the view's own
 * animation component when one exists. After an animated death with hiding on, LateUpdate sinks
 * the object and later deactivates the view.
 */
using Injection;
using Locations;
using Locations.Components;
using Locations.Managers;
using System.Collections;
using UnityEngine;

public class UnitAnimationComponent : AnimationComponentBase
{
    [SerializeField]
    private bool _hideWhenDied = true;

    [Inject]
    private LocationUnitManager _locationUnitManager;

    [SerializeField]
    private float _speed;

    private AnimationMediator _animator;

    private LocationObject _attackTarget;

    /// <summary>
    /// Seconds between an animated death and the view being hidden.
    /// </summary>
    private const float delayBeforeDisappear = 10;
    /// <summary>
    /// Null means no disappearance is pending; LateUpdate does nothing until Die sets a time.
    /// </summary>
    private float? timeToDisappear;

    private LocationUnit _locationUnit;
    private MoveComponent _moveComponent;
    private BattleMoveComponent _battleMoveComponent;

    /// <summary>
    /// Sinking rate in world units per second. Over the 10-second delay the unit drops about 1 unit
    /// before it is hidden.
    /// </summary>
    private float _disappearSpeed = 0.1f;

    /// <summary>
    /// Stays false only when StartLandingAnimation finds no landing animator. The VIEW_UPDATED
    /// handler then retries.
    /// </summary>
    private bool _isLanded = true;
    private bool _isDead = false;

    public override bool IsRunning
    {
        get
        {
            if (!Animator)
            {
                return false;
            }

            return Animator.IsAnimation("Run");
        }
        set
        {
            if (!Animator)
            {
                return;
            }

            // Stop is used whenever the value is false or the unit is dead, so asking a dead unit
            // to run stops Run instead.
            if (value && !_isDead)
            {
                Animator.Play("Run");
            }
            else
            {
                Animator.Stop("Run");
            }
        }
    }

    public override AnimationMediator Animator
    {
        get
        {
            if (_animator == null)
            {
                // Assigning through the setter caches and enables the mediator. The getter also
                // re-enables it on every read, so any read switches it back on.
                Animator = GetAnimator();
            }

            if (_animator != null)
            {
                _animator.enabled = true;
            }

            return _animator;
        }
        set
        {
            _animator = value;
            if (_animator != null)
            {
                _animator.enabled = true;
            }
        }
    }

    public bool HideWhenDied
    {
        set
        {
            _hideWhenDied = value;
        }
    }

    protected virtual LocationUnit LocationUnit 
    {
        get { return LocationObject as LocationUnit; }
    }

    protected override void Initialize()
    {
        DontDestroy = true;
        // Starts as landed so that a view update before any landing call does not trigger one.
        _isLanded = true;

        Animator = GetAnimator();
        GetAnimatorParametrs();
        _isDead = false;

        if (Animator != null)
        {
            Animator.enabled = true;
        }

        if (LocationUnit) 
        {
            LocationUnit.VIEW_UPDATED += LocationUnit_VIEW_UPDATED;
        }
    }

    public override void Dispose()
    {
        ResetTimer();
        _isDead = false;

        if (LocationUnit)
        {
            LocationUnit.VIEW_UPDATED -= LocationUnit_VIEW_UPDATED;
        }

        base.Dispose();
    }

    public void LandingAnimation()
    {
        StartLandingAnimation();
    }

    public void IdleFun()
    {
        if (_isDead)
        {
            return;
        }

        if (!Animator)
        {
            return;
        }

        Animator.Play("IdleFun");
    }

    public override void RotateTo(Vector3 targetPosition)
    {
        // Objects that are not units, or units without a mover, turn through a MoveComponent on
        // this GameObject instead.
        if(!LocationUnit || !LocationUnit.Mover)
        {
            if (!_moveComponent)
            {
                _moveComponent = gameObject.GetComponent<MoveComponent>();
            }

            if(_moveComponent)
            {
                _moveComponent.SetTarget(targetPosition, false);
            }

            return;
        }

        LocationUnit.Mover.SetTarget(targetPosition);
    }

    public override void Idle()
    {
        if (_isDead)
        {
            return;
        }

        if (CustomAnimationComponent)
        {
            CustomAnimationComponent.Idle();
            return;
        }

        // When running, Idle only stops Run and returns without playing "Idle"; the next Idle call
        // plays it.
        if (IsRunning)
        {
            IsRunning = false;
            return;
        }
        
        if (Animator)
        {
            Animator.Play("Idle");
        }
    }

    public override void Attack(LocationObject target, float timeToGenerateDamage, float timeToNextAttack, float passedTime = 0f)
    {
        if (_isDead)
        {
            return;
        }

        // Turns toward the target's centre only when the target has a view; the attack plays
        // either way.
        if (target.LocationObjecView)
        {
            RotateTo(target.PositionCenter);
        }

        Attack(timeToGenerateDamage, timeToNextAttack, passedTime);
        // Used only to draw the editor gizmo line, and cleared by StopAttack.
        _attackTarget = target;
    }

    public override void Attack(float timeToGenerateDamage = -1, float timeToNextAttack = -1, float passedTime = 0)
    {
        if (_isDead)
        {
            return;
        }

        if (CustomAnimationComponent)
        {
            CustomAnimationComponent.Attack(timeToGenerateDamage, timeToNextAttack, passedTime);
            return;
        }

        // Normalised start position in the Attack clip, so an attack resumed partway through stays
        // in phase.
        var stateTime = 0f;        

        if (passedTime > 0f && Animator)
        {
            foreach (AnimationState state in Animator.animationClips)
            {
                if (state.name == "Attack")
                {
                    var animationTime = state.length;

                    if (passedTime > animationTime)
                    {
                        // Whole loops are dropped: a 0.8 s clip with 2 s passed loses 2 loops (1.6
                        // s), leaving 0.4 s and a stateTime of 0.5. A passed time exactly equal to
                        // the clip length is not reduced and gives 1.
                        var skipLoopValue = (int)(passedTime / animationTime);
                        var animationTimeMultiplySkipLoopValue = animationTime * skipLoopValue;

                        passedTime -= animationTimeMultiplySkipLoopValue;
                    }

                    stateTime = passedTime / animationTime;
                    break;
                }
            }
        }

        if (Animator)
        {
            Animator.Play("Attack", stateTime);
        }

        // StartCoroutine can't run on an inactive GameObject, so the timer is skipped then.
        if (gameObject.activeSelf && gameObject.activeInHierarchy)
        {
            // With the default -1 and -1 the sum is -2, which takes SetAttackTime's branch that
            // waits a full clip length.
            SetAttackTime(timeToGenerateDamage + timeToNextAttack, true);
        }

        if (!_battleMoveComponent)
        {
            _battleMoveComponent = gameObject.GetComponent<BattleMoveComponent>();
        }

        // Any unit with a battle move component has its run animation switched off when it
        // attacks.
        if (_battleMoveComponent != null)
        {
            IsRunning = false;
        }
    }

    public override void StopAttack()
    {
        _attackTarget = null;
    }
    
    public override void Die(bool animated = true)
    {
        _isDead = true;
        // A non-animated death with a unit manager removes the unit at once, skipping the death
        // animation and the disappearance timer.
        if (!animated && _locationUnitManager)
        {
            _locationUnitManager.Remove(LocationUnit.Id);
            return;
        }

        if (Animator)
        {
            if (LocationUnit && LocationUnit.Mover)
            {
                // Clearing the path stops the mover from walking the dying unit.
                LocationUnit.Mover.Path = null;
            }

            Animator.Play("Death");
        }

        if (_hideWhenDied)
        {
            // Time.time follows the time scale, so slowing or pausing the game delays the hide.
            timeToDisappear = Time.time + delayBeforeDisappear;
        }
    }

    public void ResetTimer()
    {
        timeToDisappear = null;
    }

    /// <summary>
    /// Plays the Death state without setting the dead flag, so later idle and attack calls still
    /// work.
    /// </summary>
    public void Pray()
    {
        if (Animator)
        {
            Animator.Play("Death");
        }
    }

    private void StartLandingAnimation()
    {                
        // Reset first so the flag stays false when there is nothing to play, which lets
        // LocationUnit_VIEW_UPDATED retry later.
        _isLanded = false;

        if (!LocationUnit
            || !LocationUnit.LocationObjecView
            || !LocationUnit.LocationObjecView.LandingAnimator)
        {
            return;
        }
        
        LocationUnit.LocationObjecView.LandingAnimator.Play("Landing", 1f);
        _isLanded = true;
    }

    private void DisableLandingAnimator()
    {
        if (!LocationUnit.LocationObjecView || !LocationUnit.LocationObjecView.LandingAnimator)
        {
            return;
        }

        LocationUnit.LocationObjecView.LandingAnimator.enabled = false;
    }

    private void LocationUnit_VIEW_UPDATED(LocationObject obj)
    {
        if (_isLanded)
        {
            return;
        }

        LandingAnimation();
    }

    private AnimationComponentBase CustomAnimationComponent
    {
        get
        {
            // The lookup repeats on each access until it finds a component, then the cached one is
            // reused.
            if (!_customAnimationComponent && LocationUnit && LocationUnit.LocationObjecView)
            {
                _customAnimationComponent = LocationUnit.LocationObjecView.AnimationComponent;
            }
            return _customAnimationComponent;
        }
    }
    
    protected override AnimationMediator GetAnimator()
    {
        // Units supply their own animator. Other objects search their children, including inactive
        // ones.
        if (LocationUnit == null)
        {
            return gameObject.GetComponentInChildren<AnimationMediator>(true);
        }
        return LocationUnit.UnitAnimator;
    }
    
    /// <summary>
    /// Waits, then stores the speed captured when the coroutine started into _speed. Only that
    /// field changes; the mediator is not touched.
    /// </summary>
    private IEnumerator SetAnimatorSpeed(float time, float speed)
    {
        yield return new WaitForSeconds(time);
        if (Animator == null)
        {
            yield break;
        }

        _speed = speed;
    }
    
    /// <summary>
    /// Reads the Attack clip's length and speed, then restarts the speed coroutine. A non-positive
    /// time waits one clip length; otherwise it waits the requested time, capped at the clip length
    /// when useMinTime is set. For example, 1.5 s requested with a 0.8 s clip waits 0.8 s.
    /// </summary>
    protected void SetAttackTime(float animationTime, bool useMinTime = false)
    {       
        if (Animator == null)
        {
            return;
        }

        float length = 0f;
        // _animator can be read directly because the Animator check above filled it.
        var speed = _animator.GetStateSpeed ("Attack");

        foreach (AnimationState state in _animator.animationClips)
        {
            if (state.name == "Attack")
            {
                length = state.length;
                break;
            }
        }

        if (animationTime <= 0f)
        {
            if (gameObject.activeSelf && gameObject.activeInHierarchy)
            {
                // Stopping all coroutines first leaves only the latest attack's timer running.
                StopAllCoroutines();
                StartCoroutine(SetAnimatorSpeed(length, speed));
            }
        }
        else
        { 
            if (useMinTime)
            {
                animationTime = Mathf.Min(length, animationTime);
            }

            if (gameObject.activeSelf && gameObject.activeInHierarchy)
            {
                StopAllCoroutines();
                StartCoroutine(SetAnimatorSpeed(animationTime, speed));
            }
        }
    }
    
    protected bool IsNowState(string stateName)
    {      
        AnimationState currentState = GetCurrentStateInfo();
        if (currentState == null)
        {
            return false;
        }

        if (currentState.name == stateName)
        {
            return true;
        }

        return false;
    }

    private void OnDrawGizmos()
    {
        if (_attackTarget && LocationObject)
        {
            var locationObjectView = LocationObject.LocationObjecView;
            var attackTargetView = _attackTarget.LocationObjecView;

            if (locationObjectView && attackTargetView)
            {
                Gizmos.color = Color.red;
                Gizmos.DrawLine(locationObjectView.transform.position, attackTargetView.transform.position);
            }
        }
    }

    void LateUpdate()
    {
        if (timeToDisappear == null)
        {
            return;
        }

        // Sinks the object every frame while a disappearance is pending.
        var position = transform.position;
        position.y -= _disappearSpeed * Time.deltaTime;
        transform.position = position;

        if (timeToDisappear != null 
            && Time.time > timeToDisappear)
        {
            if (LocationUnit && LocationUnit.LocationObjecView)
            {
                LocationUnit.LocationObjecView.gameObject.SetActive(false);
            }

            // Clearing the timer stops the sinking. Dispose's ResetTimer does the same if the unit
            // is recycled before the hide.
            timeToDisappear = null;
        }
    }
}
