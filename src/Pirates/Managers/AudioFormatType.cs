/*
 * Audio file formats, mp3 at 0 and wav at 1.
 */
namespace Pirates.Managers
{
    public enum AudioFormatType
    {
        mp3,
        wav
    }
} 
