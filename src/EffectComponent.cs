/*
 * Keeps a countdown for a spawned effect. Enabling starts it from _timeToShow, disabling zeroes
 * it, and setting LifeTime restarts it from now; reading it never goes below zero. The effect can
 * also sink while it expires.
 */
using UnityEngine;

public class EffectComponent : MonoBehaviour {
    public bool WillFallDown { set { _willFallDown = value; } }
    [SerializeField]
    bool _willFallDown;

    float _endTime;

    [Range(0.1f, 10f), SerializeField]
    float _timeToShow = 3f;

    float _endTreshold = 5f;
    float _disappearSpeed = 0.5f;
    public string Id { get; set; }
    public bool IsDisposed { get; set; }

    public void OnEnable() {
        _endTime = Time.time + _timeToShow;
    }

    public void OnDisable() {
        _endTime = 0;
    }

    // time to live
    public float LifeTime {
        get {
            return Mathf.Max(0f, _endTime - Time.time);
        }
        set {
            _timeToShow = value;
            _endTime =  Time.time + _timeToShow;
        }
    }

    // Update is called once per frame
    void LateUpdate() {
        if (!_willFallDown) {
            return;
        }

        // It sinks only in the last 5 seconds, at 0.5 units per second; a 3 s LifeTime already
        // starts below that threshold, so the effect sinks 1.5 units in all.
        if (LifeTime > _endTreshold) {
            return;
        }

        Vector3 pos = transform.position;
        pos.y -= _disappearSpeed * Time.deltaTime;
        transform.position = pos;
    }
}
