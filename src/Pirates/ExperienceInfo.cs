/*
 * Holds a level number with its current, minimum and maximum point values.
 */
namespace Pirates
{
    public class ExperienceInfo
    {
        public int Level;
        public long CurrentPoint;
        public long MaxLevelPoint;
        public long MinLevelPoint;
    }
}
