/*
 * Each time the object is enabled, the particle system is set to loop. After _showTime seconds
 * looping is turned off, so the system finishes its current cycle and stops.
 */
using System;
using System.Collections;
using UnityEngine;

public class TimeDisabler : MonoBehaviour {

    [SerializeField] private ParticleSystem _effectObj;

    [SerializeField]
    [Range(0.0f, 5.0f)]
    private float _showTime;

    private void OnEnable()
    {
        // Cancels any wait left from an earlier enable, so only one timer runs.
        StopAllCoroutines();
        if (_effectObj)
        {
            _effectObj.loop = true;
            StartCoroutine(WaintAndDo(_showTime, () => { _effectObj.loop = false; }));
        }
    }

    IEnumerator WaintAndDo(float time, Action action)
    {
        yield return new WaitForSeconds(time);
        if (action != null)
            action();
    }
}
