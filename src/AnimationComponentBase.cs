/*
 * Base for location-object components that work through an animation mediator, which subclasses
 * supply via GetAnimator and which is fetched lazily whenever the Animator property is empty.
 * CheckName caches the mediator's state array and searches it by name, GetCurrentStateInfo returns
 * its current state, and the action methods are empty virtuals that subclasses override.
 */
using UnityEngine;


public abstract class AnimationComponentBase : Locations.Components.LocationObjectComponent
{
    protected AnimationComponentBase _customAnimationComponent;

    protected abstract AnimationMediator GetAnimator();

    private AnimationState[] _animatorParametrs;

    /// <summary>
    /// Calls GetAnimator again when the mediator is missing or not initialized; on failure the
    /// cache stays null, so the next CheckName retries.
    /// </summary>
    protected void GetAnimatorParametrs()
    {
        if (!Animator || !Animator.isInitialized)
        {
            Animator = GetAnimator();
            if (!Animator || !Animator.isInitialized)
            {
                _animatorParametrs = null;
                return;
            }
        }

        _animatorParametrs = Animator.States;
    }

    /// <summary>
    /// Returns false when no initialized mediator is available, and skips null entries. The array
    /// is cached once, so it is not refreshed while non-null.
    /// </summary>
    protected bool CheckName(string name)
    {
        if (_animatorParametrs == null)
        {
            GetAnimatorParametrs();

            if (_animatorParametrs == null)
            {
                return false;
            }
        }


        foreach (AnimationState animatorParametr in _animatorParametrs)
        {
            if (animatorParametr == null)
                continue;
            if (animatorParametr.name == name)
            {
                return true;
            }
        }

        return false;
    }

    public virtual AnimationMediator Animator { get; set; }

    public float AnimationSpeed
    {
        get { return float.NaN; }
        set
        {
            if (Animator)
            {
            }
        }
    }

    public override void Dispose()
    {
        // The next GetCurrentStateInfo call will request a mediator from GetAnimator again.
        Animator = null;
    }

    /// <summary>
    /// Unlike GetAnimatorParametrs, this checks only that a mediator exists, not that it is
    /// initialized.
    /// </summary>
    protected AnimationState GetCurrentStateInfo()
    {
        if (!Animator)
        {
            Animator = GetAnimator();
            if (!Animator)
                return null;
        }

        return Animator.Current;
    }

    public virtual bool IsRunning { get; set; }

    public virtual void RotateTo(Vector3 targetPositon)
    {
    }

    public virtual void Idle()
    {
    }

    public virtual void Attack(Locations.LocationObject target, float timeToGenerateDamage, float timeToNextAttack,
        float passedTime = 0.0f)
    {
    }

    public virtual void Attack(float timeToGenerateDamage = -1, float timeToNextAttack = -1, float passedTime = 0.0f)
    {
    }

    public virtual void DirectAttack()
    {
    }

    public virtual void StopAttack()
    {
    }

    public virtual void Die(bool animated = true)
    {
    }

    public virtual void TakeDamage(float damage)
    {
    }
}
