using System;

namespace Pirates.Managers
{
    /// <summary>
    /// One sound a component or the audio manager plays: the clip id, its channel and how it plays,
    /// and for a component the event that starts it.
    /// </summary>
    [Serializable]
    public class AudioClipInfo
    {
        public string ID;
        public AudioClipChannel Channel = AudioClipChannel.Sound;
        public float Volume = 1f;
        public bool Loop;
        public AudioFormatType FormatType;
        public AudioEventType EventType;
        public AudioAnimationEventType EventAnimation;
    }
}
