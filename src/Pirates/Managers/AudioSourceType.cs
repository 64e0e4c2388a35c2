/*
 * Audio source kinds; ResourcesMobile is the only member, value 0.
 */
namespace Pirates.Managers
{
    public enum AudioSourceType
    {
        ResourcesMobile
    }
} 
