/*
 * Drives the idle and firing visuals of an animated unit. Start picks a random idle clip and
 * starts a coroutine chain that picks a new one every _delay seconds, while animation events named
 * Gun1 to Gun3 trigger the matching fire effects on the effect component. The event subscription
 * is removed in OnDestroy.
 */
using System.Collections;
using Locations;
using Locations.Logics;
using UnityEngine;

public class PVOAnimationCrutch : MonoBehaviour
{
    [SerializeField] PVOEffectComponent _effectComponent;

    [SerializeField] private AnimationMediator _animator;
    //animations depends on their naming convention
    //rename animations carefully!
    [SerializeField] private int _idleType;

    [SerializeField, Range(1f, 10f)] private float _delay = 5f;
    private WaitForSeconds _timeToNextIdleAction;

    private void Start()
    {
        _animator = _animator ?? GetComponent<AnimationMediator>();

        if (_animator) _animator.OnCallBackAnimationEvent += OnCallBackAnimationEvent;

        // Created once and reused by every AnimationDelay run, so changes to _delay after Start
        // have no effect.
        _timeToNextIdleAction = new WaitForSeconds(_delay);
        SetRandomIdle();
        StartCoroutine(AnimationDelay());
    }

    private void OnDestroy()
    {
        if (_animator) _animator.OnCallBackAnimationEvent -= OnCallBackAnimationEvent;
    }

    void OnCallBackAnimationEvent(string animKey)
    {
        // Every event key is logged, including ones the switch ignores.
        Debug.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", animKey);
        switch (animKey)
        {
            case "Gun1":
                ShowFireEffectGun1();
                break;
            case "Gun2":
                ShowFireEffectGun2();
                break;
            case "Gun3":
                ShowFireEffectGun3();
                break;
            default:
                break;
        }
    }

    private IEnumerator AnimationDelay()
    {
        yield return _timeToNextIdleAction;
        SetRandomIdle();
        // Each run starts a fresh coroutine for the next cycle, so the chain continues until the
        // object's coroutines are stopped.
        StartCoroutine(AnimationDelay());
    }

    private void SetRandomIdle()
    {
        if (!_animator) return;
        // The upper bound is exclusive: with _idleType 3, idle is 0, 1 or 2, giving keys "Idle",
        // "Idle1" and "Idle2"; index 0 maps to the unnumbered clip.
        var idle = Random.Range(0, _idleType);
        var key = string.Format("{0}{1}", "Idle", idle == 0 ? string.Empty : idle.ToString());
        _animator.Play(key, 0f, float.NaN);
    }

    #region Effects
    public void ShowFireEffectGun1()
    {
        if (!_effectComponent)
        {
            Common.Utilities.Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "effect component is null");
            return;
        }
        _effectComponent.ShowFireEffectGun1();
    }

    public void ShowFireEffectGun2()
    {
        if (!_effectComponent)
        {
            Common.Utilities.Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "effect component is null");
            return;
        }
        _effectComponent.ShowFireEffectGun2();
    }

    public void ShowFireEffectGun3()
    {
        if (!_effectComponent)
        {
            Common.Utilities.Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "effect component is null");
            return;
        }
        _effectComponent.ShowFireEffectGun3();
    }
    #endregion

}
