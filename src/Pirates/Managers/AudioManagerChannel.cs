/*
 * Keeps a pool of AudioSource components added to its own GameObject. It hands sources out to
 * AudioManager and answers playing and stop queries across the whole pool.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pirates.Managers
{
	public class AudioManagerChannel : MonoBehaviour
	{
		[SerializeField]
		private List<AudioSource> _audioSources = new List<AudioSource>();

		/// <summary>
		/// Each call adds count more sources; it does not reset the pool.
		/// </summary>
		public void AddAudioSources (int count)
		{
			for (int i = 0; i < count; i++) {
				_audioSources.Add (gameObject.AddComponent<AudioSource> ());
			}
		}

		public List<AudioSource> GetAllAudioSources ()
		{
			// Returns the live list, so callers see sources added later.
			return _audioSources;
		}

		public List<AudioSource> GetFreeAudioSources ()
		{
			List<AudioSource> list = new List<AudioSource>();

			foreach (var source in _audioSources) {
				if (!source.isPlaying) {
					list.Add (source);
				}
			}

			return list;
		}

		public bool IsPlaying (string name)
		{
			foreach (var source in _audioSources) {
				// Matches by the clip's name, so two sources playing clips of the same name both
				// count.
				if (source.isPlaying && null != source.clip && source.clip.name.Equals (name)) return true;
			}
			return false;
		}

		public void Stop ()
		{
			foreach (var source in _audioSources) {
				if (source.isPlaying && null != source.clip) source.Stop();
			}
		}

		/// <summary>
		/// With free false it returns the first source even if it is playing. With free true it
		/// returns the first idle one. It returns false with null when the pool is empty or, for
		/// free, when every source is busy.
		/// </summary>
		public bool TryGetAudioSource (bool free, out AudioSource audioSource)
		{
			if (_audioSources.Count > 0) {
				if (!free) {
					audioSource = _audioSources [0];
					return true;
				}

				foreach (var source in _audioSources) {
					if (!source.isPlaying) {
						audioSource = source;
						return true;
					}
				}
			}

			audioSource = null;
			return false;
		}
	}
}
