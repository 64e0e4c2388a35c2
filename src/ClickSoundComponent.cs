/*
 * OnClick asks the injected audio manager to play the clip named by Key on the sound channel.
 */
using UnityEngine;
using Injection;
using Pirates.Managers;

public class ClickSoundComponent : MonoBehaviour {
    public string Key;

    [Inject]
    private AudioManager _audioManager;


    public void OnClick() {
        if (_audioManager != null) {
            _audioManager.Play(this.Key, AudioClipChannel.Sound, 1f, false);
        }
    }
}
