/*
 * Plays every assigned particle system repeatedly, once per delay, while the object stays active.
 * Enabling starts a coroutine that waits, plays the effects and then starts a fresh copy of
 * itself, and disabling stops all coroutines on this behaviour.
 */
using System.Collections;
using UnityEngine;

public class DecorEffectComponent : MonoBehaviour
{
    [Range(1f, 500f)]
    [SerializeField]
    [Tooltip("Time between effects")]
    private float _delay = 300f;
    [SerializeField]
    private ParticleSystem[] _effects;

    private WaitForSeconds _effectDelay;

    private void Awake()
    {
        // Built once in Awake, which runs before the first OnEnable, and reused for every wait.
        _effectDelay = new WaitForSeconds(_delay);
    }

    private void OnEnable()
    {
        StartEffectCircle();
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    private void StartEffectCircle()
    {
        if (gameObject.activeSelf && gameObject.activeInHierarchy)
            StartCoroutine(WaitAndDoRecursivly(ShowEffects));
    }

    IEnumerator WaitAndDoRecursivly(System.Action action)
    {
        yield return _effectDelay;
        if(action != null)
            action();
        
        if (gameObject.activeSelf && gameObject.activeInHierarchy)
            StartCoroutine(WaitAndDoRecursivly(action));
    }
    
    private void ShowEffects()
    {
        if(_effects == null) return;

        foreach (var effect in _effects)
        {
            if(effect == null) continue;

            effect.Play();
        }
    }
}
