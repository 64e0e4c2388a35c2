/*
 * Plays audio clips chosen from a serialized list of clip entries through an injected audio
 * manager. Each lookup overload of Play scans the list by id, event type or animation event and
 * passes every match to Play(AudioClipInfo), so several entries can sound for one trigger. Unity
 * trigger, collision and mouse callbacks are mapped to event types.
 */
using Pirates.Managers;
using UnityEngine;
using System.Collections.Generic;
using Injection;


public class AudioComponentBase : MonoBehaviour {
    [Inject]
    protected AudioManager _audioManager;

    [SerializeField, HideInInspector]
    public List<AudioClipInfo> options;

    public AudioComponentBase() {
    }

    public virtual void Play(AudioClipInfo audioClipInfo) {
        // Without an injected manager the call does nothing and raises no error.
        if (_audioManager != null) {
            _audioManager.Play(audioClipInfo);
        }
    }

    /// <summary>
    /// Both the id and the event type must match, so one id can carry different clips for different
    /// events.
    /// </summary>
    public virtual void Play(string id, AudioEventType eventType) {
        foreach (var info in options) {
            if (info.ID.Equals(id) && info.EventType == eventType) {
                this.Play(info);
            }
        }
    }

    public virtual void Play(string id) {
        foreach (var info in options) {
            if (info.ID.Equals(id)) {
                this.Play(info);
            }
        }
    }

    public virtual void Play(AudioEventType audioEventType) {
        foreach (var info in options) {
            if (info.EventType == audioEventType) {
                this.Play(info);
            }
        }
    }

    public virtual void Play(AudioAnimationEventType eventType) {
        foreach (var info in options) {
            // An animation entry matches only if its event type is Animation and its animation
            // event equals the one given.
            if (info.EventType == AudioEventType.Animation && info.EventAnimation == eventType) {
                this.Play(info);
            }
        }
    }

    protected virtual void OnTriggerEnter(Collider other) {
        this.Play(AudioEventType.OnTriggerEnter);
    }

    protected virtual void OnTriggerExit(Collider other) {
        this.Play(AudioEventType.OnTriggerExit);
    }

    protected virtual void OnCollisionEnter(Collision target) {
        this.Play(AudioEventType.OnCollisionEnter);
    }

    protected virtual void OnCollisionExit(Collision target) {
        this.Play(AudioEventType.OnCollisionExit);
    }

    protected virtual void OnMouseDown(Collision target) {
        this.Play(AudioEventType.OnMouseDown);
    }

    /// <summary>
    /// Unity's parameterless mouse message forwards null, so overrides of the Collision overload
    /// must not use target.
    /// </summary>
    private void OnMouseDown() {
        this.OnMouseDown((Collision)null);
    }

    protected virtual void OnMouseUp(Collision target) {
        this.Play(AudioEventType.OnMouseUp);
    }

    private void OnMouseUp() {
        this.OnMouseUp((Collision)null);
    }
}
