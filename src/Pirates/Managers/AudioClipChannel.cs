/*
 * Audio channels spaced by 100, Music at 100 to Effect at 400.
 */
namespace Pirates.Managers
{
    public enum AudioClipChannel
    {
        Music = 100,
        Sound = 200,
        FX = 300,
        Effect = 400,
    }
} 
