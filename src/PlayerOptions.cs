/*
 * Holds the player's sound, music and notification switches, all on by default, and raises an
 * event when one is set. Sound and music fire only on change, while notifications fire on every
 * set.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PlayerOptions
{
    private readonly OneListener<bool> _soundListener = new OneListener<bool>();

    public event System.Action<bool> SOUND
    {
        add { _soundListener.Add(value); }
        remove { _soundListener.Remove(value); }
    }
    
    private readonly OneListener<bool> _musicListener = new OneListener<bool>();

    public event System.Action<bool> MUSIC
    {
        add { _musicListener.Add(value); }
        remove { _musicListener.Remove(value); }
    }

    private readonly OneListener<bool> _notificationListener = new OneListener<bool>();

    public event System.Action<bool> USE_NOTIFICATION
    {
        add { _notificationListener.Add(value); }
        remove { _notificationListener.Remove(value); }
    }
    
    private bool _sound = true;

    public bool Sound
    {
        get { return _sound; }
        set
        {
            if (_sound != value)
            {
                _sound = value;
                // Fires with the new value only when it differs; setting the same value is silent.
                _soundListener.Invoke(_sound);
            }
        }
    }

    private bool _music = true;

    public bool Music
    {
        get { return _music; }
        set
        {
            if (_music != value)
            {
                _music = value;
                _musicListener.Invoke(_music);
            }
        }
    }

    private bool _useNotifications = true;

    public bool UseNotifications
    {
        get { return _useNotifications; }
        set
        {
            // No change guard here: every assignment fires USE_NOTIFICATION, even with an
            // unchanged value.
            _useNotifications = value;
            _notificationListener.Invoke(value);
        }
    }

    /// <summary>
    /// Restores the defaults by writing the fields directly, so no listener is told.
    /// </summary>
    public void Reset()
    {
        _sound = true;
        _music = true;
        _useNotifications = true;
    }
}
