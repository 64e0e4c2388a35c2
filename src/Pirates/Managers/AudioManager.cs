/*
 * Plays music and sounds loaded from Resources under the Audio and mobile folders. Both channel
 * components sit on one created GameObject: one source for music, and ten shared by sound, FX and
 * effects. Play checks the channel's mute flag, then uses a cached clip, or loads one
 * synchronously and caches it. With Async set, it instead starts a ResourceRequest that Update
 * polls on each TICK. A finished async clip is cached and played from the elapsed load time, if
 * the clip is still longer than that. Mute flags follow PlayerOptions. ClearCache unloads cached
 * assets, and Dispose also destroys the GameObject.
 */
using System.Collections.Generic;
using Common.Utilities;
using Injection;
using Managers;
using UnityEngine;

namespace Pirates.Managers
{
    using System.IO;

    [System.Serializable]
    public class AudioManager : Manager
    {
        private readonly string AnimationEventName = "AnimationEvent";

        /// <summary>
        /// Number of AudioSources created for music; TryGetAudioSource(false) always reuses the
        /// first one.
        /// </summary>
        private const int MusicChannels = 1;
        /// <summary>
        /// Number of AudioSources shared by Sound, FX and Effect; an eleventh simultaneous sound
        /// finds no idle source and is dropped.
        /// </summary>
        private const int SoundChannels = 10;

        /// <summary>
        /// Folder segments per source type. Only ResourcesMobile has an entry, and the static
        /// constructor joins these into both paths.
        /// </summary>
        private static readonly Dictionary<AudioSourceType, string[]> _audioSourcesPath =
            new Dictionary<AudioSourceType, string[]>
            {
                {AudioSourceType.ResourcesMobile, new string[] {"Audio", "mobile"}}
            };

        private static string _audioSystemPath = string.Empty;
        private static string _audioUnityPath = string.Empty;
        private static AudioSourceType _audioSourceType = AudioSourceType.ResourcesMobile;

        [SerializeField]
        private AudioManagerChannel _channelMusic;

        [SerializeField]
        private AudioManagerChannel _channelSound;

        /// <summary>
        /// Gates both the Sound and Effect channels in CheckChannel.
        /// </summary>
        public bool MuteSound;

        private bool _muteMusic;
        public bool MuteMusic
        {
            get
            {
                return _muteMusic;
            }
            set
            {
                _muteMusic = value;
                // Listeners are notified on every set, even when the value does not change.
                _onMuteMusicChangeListener.Invoke(value);
            }
        }

        /// <summary>
        /// Gates only the FX channel. PlayerOptions never sets it in the code shown.
        /// </summary>
        public bool MuteFX;

        /// <summary>
        /// Chooses between a blocking Resources.Load and a polled Resources.LoadAsync for clips not
        /// yet cached.
        /// </summary>
        public bool Async;

        [Inject]
        private PlayerOptions PlayerOptions;

        private GameObject _audioManager;

        private readonly OneListener<bool> _onMuteMusicChangeListener = new OneListener<bool>();
        public event System.Action<bool> MUTE_MUSIC_CHANGE
        {
            add
            {
                _onMuteMusicChangeListener.Add(value);
            }
            remove
            {
                _onMuteMusicChangeListener.Remove(value);
            }
        }

        /// <summary>
        /// Example: the segments Audio and mobile give a system path of Audio joined to mobile with
        /// the platform separator. The Unity path is Audio/mobile/ with a trailing slash, so an id
        /// can be appended directly.
        /// </summary>
        static AudioManager()
        {
            _audioSystemPath = string.Empty;
            _audioUnityPath = string.Empty;
            _audioSourceType = AudioSourceType.ResourcesMobile;

            _audioSystemPath = string.Empty;
            _audioUnityPath = string.Empty;
            if (_audioSourcesPath.ContainsKey(_audioSourceType))
            {
                foreach (string path in _audioSourcesPath[_audioSourceType])
                {
                    _audioSystemPath = System.IO.Path.Combine(_audioSystemPath, path);
                    _audioUnityPath += path + "/";
                }
            }
        }

        public static string AudioSystemPath
        {
            get
            {
                return _audioSystemPath;
            }
        }

        public static string AudioUnityPath
        {
            get
            {
                return _audioUnityPath;
            }
        }

        /// <summary>
        /// Tries the info's own FormatType first, then wav. When only the wav file exists, it sets
        /// FormatType to wav on the passed info before returning true.
        /// </summary>
        public static bool IsExistAudioClipEditor(AudioClipInfo audioClipInfo)
        {
            if (string.IsNullOrEmpty(audioClipInfo.ID))
            {
                return false;
            }

            if (File.Exists(GetFullSystemPath(audioClipInfo, audioClipInfo.FormatType)))
            {
                return true;
            }

            if (File.Exists(GetFullSystemPath(audioClipInfo, AudioFormatType.wav)))
            {
                audioClipInfo.FormatType = AudioFormatType.wav;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Example: id click with format wav gives dataPath/Resources/Audio/mobile/click.wav, built
        /// with Path.Combine at each step.
        /// </summary>
        public static string GetFullSystemPath(AudioClipInfo info, AudioFormatType formatType)
        {
            string path = Path.Combine(Application.dataPath, "Resources");

            path = Path.Combine(path, AudioSystemPath);
            path = Path.Combine(path, info.ID + "." + formatType.ToString());

            return path;
        }

        protected override void Initialize()
        {
            // Update runs on every TICK to finish async loads.
            TICK += Update;

            // Mute flags are taken from the options before any channel exists. The MuteMusic
            // setter already notifies its listeners here.
            MuteMusic = !PlayerOptions.Music;
            MuteSound = !PlayerOptions.Sound;

            PlayerOptions.MUSIC += PlayerOptions_MUSIC;
            PlayerOptions.SOUND += PlayerOptions_SOUND;

            _audioManager = new GameObject("AudioManager");

            // Both channel components are added to the same GameObject, so their AudioSources
            // share it as well.
            _channelMusic = _audioManager.AddComponent<AudioManagerChannel>();
            _channelSound = _audioManager.AddComponent<AudioManagerChannel>();

            _channelMusic.AddAudioSources(MusicChannels);
            _channelSound.AddAudioSources(SoundChannels);

            if (_channelMusic == null || _channelSound == null)
            {
                if (Application.isEditor)
                {
                    throw new System.Exception("AudioManager: channels not found");
                }
                else
                {
                    Common.Utilities.Logger.LogError("AudioManager: channels not found");
                    return;
                }
            }
        }

        /// <summary>
        /// Keyed by clip id. A synchronous load that finds nothing stores null, so later plays of
        /// that id find the entry and play nothing without loading again.
        /// </summary>
        private Dictionary<string, AudioClip> _audioClipsCache = new Dictionary<string, AudioClip>();
        /// <summary>
        /// At most one pending load per id, enforced in GetAudioClipAsync.
        /// </summary>
        private Dictionary<string, AudioClipAsync> _resourceRequests = new Dictionary<string, AudioClipAsync>();
        /// <summary>
        /// Finished keys are collected during the loop and removed afterwards, because a dictionary
        /// cannot be changed while it is enumerated.
        /// </summary>
        private List<string> _resourceRequestsDone = new List<string>();

        protected void Update()
        {
            if (_resourceRequests.Count == 0)
            {
                return;
            }

            AudioClipAsync aca;

            foreach (KeyValuePair<string, AudioClipAsync> request in _resourceRequests)
            {
                if (request.Value.Request.isDone)
                {
                    aca = request.Value;
                    _resourceRequestsDone.Add(request.Key);

                    AudioClip audioClip = aca.Request.asset as AudioClip;
                    AudioClipInfo clipInfo = aca.ClipInfo;

                    Common.Utilities.Logger.Log("Clip loaded: " + clipInfo.ID);

                    // Keeps any clip already cached under this id and adds the loaded one, even if
                    // null, otherwise.
                    if (!_audioClipsCache.ContainsKey(clipInfo.ID))
                    {
                        _audioClipsCache.Add(clipInfo.ID, audioClip);
                    }

                    if (audioClip != null)
                    {
                        // Example: load started at 5000 ms and found done at 5400 ms gives 0.4 s.
                        // A 2 s clip then starts 0.4 s in, while a 0.3 s clip is not played.
                        float time = (System.Environment.TickCount - aca.LoadStarted) / 1000f;

                        if (audioClip.length > time)
                        {
                            Play(audioClip, clipInfo, time);
                        }
                    }
                }
            }

            if (_resourceRequestsDone.Count > 0)
            {
                foreach (string key in _resourceRequestsDone)
                {
                    _resourceRequests.Remove(key);
                }

                _resourceRequestsDone.Clear();
            }
        }

        private void PlayerOptions_SOUND(bool value)
        {
            // Unmuting sound restarts nothing; only muting acts, by stopping every playing sound
            // source.
            MuteSound = !value;

            if (MuteSound)
            {
                List<AudioSource> sources = _channelSound.GetAllAudioSources();

                foreach (AudioSource source in sources)
                {
                    if (source.isPlaying)
                    {
                        source.Stop();
                    }
                }
            }
        }

        private void PlayerOptions_MUSIC(bool value)
        {
            MuteMusic = !value;

            List<AudioSource> sources = _channelMusic.GetAllAudioSources();

            if (MuteMusic)
            {
                foreach (AudioSource source in sources)
                {
                    if (source.isPlaying)
                    {
                        source.Stop();
                    }
                }
            }
            else
            {
                // Unmuting replays every idle music source with whatever clip it last held.
                foreach (AudioSource source in sources)
                {
                    if (!source.isPlaying)
                    {
                        source.Play();
                    }
                }
            }
        }

        private void Play(AudioClip audioClip, AudioClipInfo clipInfo, float time = 0)
        {
            if (audioClip == null)
            {
                return;
            }

            // Checked again here because an async load can finish after the mute setting changed.
            if (!CheckChannel(clipInfo))
            {
                return;
            }

            AudioSource source = null;

            switch (clipInfo.Channel)
            {
                case AudioClipChannel.Music:
                    {
                        // Music asks for any source, so a new music clip replaces whatever the
                        // single music source is playing.
                        if (!_channelMusic.TryGetAudioSource(false, out source))
                        {
                            return;
                        }

                        break;
                    }
                case AudioClipChannel.Sound:
                    {
                        // Sound takes the first idle source and is dropped when all are busy.
                        if (!_channelSound.TryGetAudioSource(true, out source))
                        {
                            return;
                        }

                        break;
                    }
                case AudioClipChannel.FX:
                case AudioClipChannel.Effect:
                    {
                        if (!_channelSound.TryGetAudioSource(true, out source))
                        {
                            return;
                        }

                        break;
                    }
                // Channels outside the four handled ones play nothing.
                default:
                    return;
            }

            if (source != null)
            {
                source.clip = audioClip;
                source.volume = clipInfo.Volume;
                source.loop = clipInfo.Loop;
                // Start offset in seconds; zero except for clips finished by Update.
                source.time = time;
                source.Play();
            }
        }

        public void Play(string id, AudioClipChannel channel = AudioClipChannel.Sound, float volume = 1f, bool loop = false)
        {
            Play(new AudioClipInfo() { ID = id, Channel = channel, Volume = volume, Loop = loop });
        }

        public void Play(AudioClipInfo clipInfo)
        {
            if (!CheckChannel(clipInfo))
            {
                return;
            }

            AudioClip audioClip;

            if (!_audioClipsCache.TryGetValue(clipInfo.ID, out audioClip))
            {
                if (Async)
                {

                    // Playback happens later in Update once the request is done; nothing plays
                    // now.
                    GetAudioClipAsync(clipInfo);

                    return;
                }
                else
                {
                    audioClip = GetAudioClip(clipInfo);
                    // The synchronous load result is cached even when null.
                    _audioClipsCache.Add(clipInfo.ID, audioClip);
                }
            }

            if (audioClip != null)
            {
                Play(audioClip, clipInfo);
            }
        }

        public void PlaySingle(string id, AudioClipChannel channel)
        {
            // IsPlayed compares the playing clip's name with id, so this only skips when the
            // loaded clip's name equals the id as given.
            if (IsPlayed(id, channel))
            {
                return;
            }

            Play(id, channel, 1f, false);
        }

        public bool IsPlayed(string id, AudioClipChannel channel)
        {
            bool result = false;

            switch (channel)
            {
                case AudioClipChannel.Music:
                    result = _channelMusic.IsPlaying(id);
                    break;
                case AudioClipChannel.Sound:
                    result = _channelSound.IsPlaying(id);
                    break;
                case AudioClipChannel.FX:
                case AudioClipChannel.Effect:
                    result = _channelSound.IsPlaying(id);
                    break;
                default:
                    return false;
            }

            return result;
        }

        /// <summary>
        /// Sound, FX and Effect share one channel, so stopping any of them stops all sounds of the
        /// three.
        /// </summary>
        public void Stop(AudioClipChannel channel)
        {
            switch (channel)
            {
                case AudioClipChannel.Music:
                    _channelMusic.Stop();
                    break;
                case AudioClipChannel.Sound:
                    _channelSound.Stop();
                    break;
                case AudioClipChannel.FX:
                case AudioClipChannel.Effect:
                    _channelSound.Stop();
                    break;
                default:
                    break;
            }
        }

        private AudioClip GetAudioClip(AudioClipInfo clipInfo)
        {
            // The id is appended to the Unity path with no extension, as Resources.Load expects.
            return Resources.Load<AudioClip>(AudioUnityPath + clipInfo.ID);
        }

        private void GetAudioClipAsync(AudioClipInfo clipInfo)
        {
            // A second request for an id still loading is ignored, so it plays once when the load
            // completes.
            if (_resourceRequests.ContainsKey(clipInfo.ID))
            {
                return;
            }

            ResourceRequest request = Resources.LoadAsync<AudioClip>(AudioUnityPath + clipInfo.ID);
            _resourceRequests.Add(clipInfo.ID, new AudioClipAsync(clipInfo, request));
        }

        /// <summary>
        /// Effect follows MuteSound, FX follows MuteFX, and channels not listed always pass.
        /// </summary>
        private bool CheckChannel(AudioClipInfo info)
        {
            switch (info.Channel)
            {
                case AudioClipChannel.Music:
                    if (MuteMusic)
                        return false;
                    break;
                case AudioClipChannel.Sound:
                    if (MuteSound)
                        return false;
                    break;
                case AudioClipChannel.Effect:
                    if (MuteSound)
                        return false;
                    break;
                case AudioClipChannel.FX:
                    if (MuteFX)
                        return false;
                    break;
                default:
                    break;
            }
            return true;
        }

        public void ClearCache()
        {
            if (_audioClipsCache.Keys.Count > 0)
            {
                foreach (AudioClip clip in _audioClipsCache.Values)
                {
                    Resources.UnloadAsset(clip);
                }

                // A new dictionary replaces the old one, so cached ids load again on their next
                // play.
                _audioClipsCache = new Dictionary<string, AudioClip>();
            }
        }

        public override void Dispose()
        {
            ClearCache();

            if (_audioManager != null)
            {
                Object.Destroy(_audioManager);
            }
        }
    }
}
