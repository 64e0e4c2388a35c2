/*
 * Holds a pending asynchronous audio clip load: the play settings, the Unity ResourceRequest and
 * the tick count when loading began. AudioManager uses these to start playback part-way in once
 * the load finishes.
 */
namespace Pirates.Managers
{
	using UnityEngine;

	public class AudioClipAsync
	{
		public AudioClipInfo ClipInfo;
		/// <summary>
		/// Environment.TickCount in milliseconds at construction.
		/// </summary>
		public int LoadStarted;
		public ResourceRequest Request;

		public AudioClipAsync (string id, AudioClipChannel channel, float volume, bool loop, ResourceRequest request)
		{
			LoadStarted = System.Environment.TickCount;
			ClipInfo = new AudioClipInfo() { ID = id, Channel = channel, Volume = volume, Loop = loop };
			Request = request;
		}

		public AudioClipAsync (AudioClipInfo clipInfo, ResourceRequest request)
		{
			LoadStarted = System.Environment.TickCount;
			ClipInfo = clipInfo;
			Request = request;
		}
	}
}
