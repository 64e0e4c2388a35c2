/*
 * Drives a building's landing, select, attack and death animations through an AnimationMediator
 * found under the building view's model. Attack and stop-attack calls go to the view's own
 * AnimationComponent when one exists. Otherwise this component turns the view toward the target,
 * plays the attack state, and changes that state's speed to fit the attack interval; a coroutine
 * later puts the old speed back. The mediator is looked up when first needed and replaced on every
 * VIEW_UPDATED. A death asked for before an effect component exists is stored and played again one
 * frame after the next view update.
 */
using UnityEngine;
using System.Collections;
using System;
using Common.Utilities;

public class BuildingAnimationComponent : AnimationComponentBase
{
    private AnimationMediator _animator;
    Locations.LocationObject _attackTarget;
    /// <summary>
    /// These two fields remember a Die call made while no effect component was reachable, so
    /// HandleVIEW_UPDATED can repeat it with the same animated flag.
    /// </summary>
    bool _isDied;
    bool _animated;

    /// <summary>
    /// The getter tries GetAnimator again on each read while the cached value is null, so it can
    /// still return null when the model has no mediator.
    /// </summary>
    public override AnimationMediator Animator
    {
        get
        {
            if (_animator == null)
            {
                Animator = GetAnimator();
            }

            return _animator;
        }
        set
        {
            _animator = value;
        }
    }
    Locations.LocationBuilding LocationBuilding
    {
        get
        {
            return LocationObject as Locations.LocationBuilding;
        }
    }

    Locations.LocationObjectEffectComponent EffectComponent
    {
        get
        {
            // This is null unless the object is a building and it has a view.
            if (LocationBuilding && LocationBuilding.LocationObjecView)
                return LocationBuilding.LocationObjecView.EffectComponent;
            return null;
        }
    }

    /// <summary>
    /// Speed passed to the landing animator when it plays the Select state.
    /// </summary>
    private float _animationSpeedFactor = 1.2f;

    protected override void Initialize()
    {
        DontDestroy = true;
        Animator = GetAnimator();
        GetAnimatorParametrs();
        gameObject.SetActive(true);
        _isDied = false;
        _animated = false;

        if (LocationBuilding)
        {
            // Subscribing here means Dispose must unsubscribe; otherwise the building keeps a
            // handler that points at a disposed component.
            LocationBuilding.VIEW_UPDATED += HandleVIEW_UPDATED;
            ShowLandingAnimation();
        }
    }

    public override void Dispose()
    {
        base.Dispose();
        if (LocationBuilding)
        {
            LocationBuilding.VIEW_UPDATED -= HandleVIEW_UPDATED;
        }
    }

    public void Select()
    {
        if (LocationBuilding && LocationBuilding.LocationObjecView && LocationBuilding.LocationObjecView.LandingAnimator)
        {
            LocationBuilding.LocationObjecView.LandingAnimator.Play(AnimationConfig.SelectAnimation, _animationSpeedFactor);
        }
    }

    public void UnSelect()
    {
        if (Animator)
        {
            // Puts the mediator's local position and scale back to their identity values.
            Animator.transform.localPosition = Vector3.zero;
            Animator.transform.localScale = Vector3.one;
        }
    }

    public override void Attack(Locations.LocationObject target, float timeToGenerateDamage, float timeToNextAttack, float passedTime = 0f)
    {
        // The target is dereferenced before either branch runs, so a null target fails in both
        // paths.
        Vector3 attackAxis = target.transform.position;
        if (LocationBuilding && LocationBuilding.LocationObjecView && LocationBuilding.LocationObjecView.AnimationComponent)
        {
            LocationBuilding.LocationObjecView.AnimationComponent.Attack(target, timeToGenerateDamage, timeToNextAttack, passedTime);
        }
        else
        {
            RotateTo(attackAxis);
            Attack(timeToGenerateDamage, timeToNextAttack, passedTime);
            _attackTarget = target;
        }
    }

    public override void Attack(float timeToGenerateDamage = -1, float timeToNextAttack = -1, float passedTime = 0f)
    {
        // Stays 0 unless passedTime is positive and the clip is found. Then it wraps passedTime
        // into one clip length. For example, a 2s clip with passedTime 5 becomes 5 - 2*2 = 1,
        // which gives 0.5.
        float normalizeTime = 0f;

        if (passedTime > 0 && Animator != null)
        {
            foreach (var state in Animator.animationClips)
            {
                if (state.name == AnimationConfig.AttackAnimation)
                {
                    float step = state.length;
                    if (passedTime > step)
                        passedTime -= (int)(passedTime / step) * step;
                    normalizeTime = passedTime / step;
                    break;
                }
            }
        }
        if (Animator)
        {
            Animator.Play(AnimationConfig.AttackAnimation, normalizeTime, float.NaN);
        }

        // Coroutines can only start on an active object, so the speed change is skipped while the
        // object is inactive. With the default -1 arguments the sum is -2, and SetAttackTime only
        // schedules a speed restore.
        if (gameObject.activeSelf && gameObject.activeInHierarchy)
            SetAttackTime(timeToGenerateDamage + timeToNextAttack, true);
    }

    public override void StopAttack()
    {
        if (LocationBuilding && LocationBuilding.LocationObjecView && LocationBuilding.LocationObjecView.AnimationComponent)
        {
            LocationBuilding.LocationObjecView.AnimationComponent.StopAttack();
        }
        else
        {
            _attackTarget = null;
        }
    }

    public override void RotateTo(Vector3 targetPosition)
    {
        Locations.LocationObjectView view = LocationObject.LocationObjecView;
        if (view)
        {
            view.LookAxisTo(targetPosition);
        }
    }

    public override void Die(bool animated = true)
    {
        if (Animator)
        {
            Animator.Play(AnimationConfig.DeathAnimation, 0f, float.NaN);
        }
        if (EffectComponent == null)
        {
            // With no effect component the death is stored, and it runs again when the view
            // updates.
            _isDied = true;
            _animated = animated;
            return;
        }
        EffectComponent.Die(animated);
    }


    public override void DirectAttack()
    {
        if (Animator)
        {
            Animator.Play(AnimationConfig.AttackAnimation, 0f, float.NaN);
        }
    }

    void DisableAnimator()
    {
        if (!Animator)
        {
            return;
        }
        Animator.enabled = false;
    }

    void ShowLandingAnimation()
    {
        if (LocationBuilding && LocationBuilding.LocationObjecView && LocationBuilding.LocationObjecView.LandingAnimator)
        {
            // Turns the landing animator and its GameObject off and then on in the same call,
            // which runs their enable handling again.
            LocationBuilding.LocationObjecView.LandingAnimator.enabled = false;
            LocationBuilding.LocationObjecView.LandingAnimator.enabled = true;
            LocationBuilding.LocationObjecView.LandingAnimator.gameObject.SetActive(false);
            LocationBuilding.LocationObjecView.LandingAnimator.gameObject.SetActive(true);
        }
    }

    IEnumerator WaitEndOfFrame(Action<bool> action, bool flag)
    {
        // Waits until the end of the current frame and then calls the action. HandleVIEW_UPDATED
        // uses this to play Die again after it swaps in the new mediator.
        yield return new WaitForEndOfFrame();
        if (action != null)
            action(flag);
    }

    void HandleVIEW_UPDATED(Locations.LocationObject obj)
    {
        Locations.LocationBuilding building = obj as Locations.LocationBuilding;
        if (!building || !building.LocationObjecView || !building.LocationObjecView.Model)
            return;
        // The new model's mediator replaces the cached one, even when the lookup finds none.
        AnimationMediator animation = building.LocationObjecView.Model.GetComponentInChildren<AnimationMediator>();
        Animator = animation;
        if (_isDied)
        {
            // This also cancels any pending attack-speed restore started by SetAttackTime.
            StopAllCoroutines();
            StartCoroutine(WaitEndOfFrame(Die, _animated));
        }
    }

    IEnumerator SetAnimatorSpeed(float time, float speed)
    {
        yield return new WaitForSeconds(time);
        // The cached mediator may have been destroyed or replaced during the wait, so it is looked
        // up again before the speed is applied.
        if (!_animator)
        {
            Animator = GetAnimator();
            if (!_animator)
            {
                yield break;
            }
        }
        _animator.SetStateSpeed(AnimationConfig.AttackAnimation, speed);
    }

    void SetAttackTime(float animationTime, bool useMinTime = false)
    {
        if (Animator == null)
            return;

        float attackTime = 0f;
        // The current speed is read before it is changed, so the coroutine can put it back later.
        float restoreSpeed = _animator.GetStateSpeed(AnimationConfig.AttackAnimation);
        foreach (var item in _animator.animationClips)
        {
            if (item.name == AnimationConfig.AttackAnimation)
            {
                attackTime = item.length;
                break;
            }
        }
        // A non-positive time leaves the speed as it is and only schedules the restore after one
        // clip length.
        if (animationTime <= 0)
        {
            if (gameObject.activeSelf && gameObject.activeInHierarchy)
            {
                StopAllCoroutines();
                StartCoroutine(SetAnimatorSpeed(attackTime, restoreSpeed));
            }
        }
        else
        {
            float attackSpeed;
            if (useMinTime)
            {
                // When useMinTime is set, the speed becomes 1 and the restore waits for the
                // shorter of clip and interval. For example, a 1.5s clip with 0.4 + 2.0 gives a
                // wait of 1.5s.
                animationTime = Mathf.Min(attackTime, animationTime);
                attackSpeed = 1;
                _animator.SetStateSpeed(AnimationConfig.AttackAnimation, attackSpeed);
            }
            else
            {
                // The clip is stretched to fit the interval. For example, a 1s clip with a 0.5s
                // interval runs at speed 2, and the speed is restored after 0.5s.
                attackSpeed = attackTime / animationTime;
                _animator.SetStateSpeed(AnimationConfig.AttackAnimation, attackSpeed);
            }
            if (gameObject.activeSelf && gameObject.activeInHierarchy)
            {
                StopAllCoroutines();
                StartCoroutine(SetAnimatorSpeed(animationTime, restoreSpeed));
            }
        }
    }

    void ShowCannonFire()
    {
        // Does nothing while the building or its view is missing.
        if (EffectComponent == null)
            return;

        EffectComponent.Attack();
    }

    protected override AnimationMediator GetAnimator()
    {
        if (LocationObject == null)
            return null;

        Locations.LocationBuilding building = LocationObject as Locations.LocationBuilding;

        // Returns null when the object is not a building or when its view or model is missing.
        if (!building || !building.LocationObjecView || !building.LocationObjecView.Model)
            return null;

        // Takes the first mediator found on the model or its children.
        AnimationMediator animation = building.LocationObjecView.Model.GetComponentInChildren<AnimationMediator>();
        if (!animation)
        {
            return null;
        }
        return animation;
    }

    public void OnDrawGizmos()
    {
        // Draws a magenta editor line to the target only while _attackTarget is set. The fallback
        // attack path sets it, and the fallback path of StopAttack clears it.
        if (_attackTarget)
        {
            Locations.LocationObjectView ownView = LocationObject.LocationObjecView;
            Locations.LocationObjectView targetView = _attackTarget.LocationObjecView;

            if (ownView && targetView)
            {
                Gizmos.color = Color.magenta;
                Gizmos.DrawLine(ownView.transform.position, targetView.transform.position);
            }
        }
    }
}
