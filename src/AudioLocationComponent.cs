/*
 * Plays clips through the audio manager, except for location units of actor type JumpTrigger;
 * animation events forward to Play.
 */
using Locations;
using Pirates.Managers;

public class AudioLocationComponent : AudioComponentBase
{
	public Locations.LocationUnit LocationUnit { private get; set; }

	public override void Play(AudioClipInfo audioClipInfo)
	{
		if(_audioManager != null)
		{
			if(LocationUnit == null || LocationUnit.ActorType != UnitActorType.JumpTrigger)
				_audioManager.Play(audioClipInfo);
		}
	}

	public virtual void AnimationEvent(AudioAnimationEventType eventType)
	{
		Play(eventType);
	}
}
