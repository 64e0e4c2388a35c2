/*
 * Frame sprites and playback rate; HasData is true only when Fps is positive and there is at least
 * one sprite.
 */
using UnityEngine;

namespace UnityEngine
{
    public class AsyncPreloaderData
    {
        public Sprite[] Sprites;
        public float Fps;

        public virtual bool HasData
        {
            get
            {
                return Fps > 0f && Sprites != null && Sprites.Length != 0;
            }
        }
    }
}
