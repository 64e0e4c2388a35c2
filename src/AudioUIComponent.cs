/*
 * On click, plays the Key sound on the Sound channel when an audio manager exists.
 */
using UnityEngine;
using Pirates.Managers;

public class AudioUIComponent : AudioComponentBase
{
	public string Key = "sound_button_click";

	public void OnClick()
	{
		if(_audioManager != null)
			_audioManager.Play(Key, AudioClipChannel.Sound);
	}
}
