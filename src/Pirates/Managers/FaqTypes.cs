/*
 * FAQ message categories numbered 1 to 5, so 0 has no name.
 */
namespace Pirates.Managers
{
    public enum FaqTypes
    {
        error = 1,
        proposal = 2,
        partnership = 3,
        thanks = 4,
        complaint = 5
    }
}
