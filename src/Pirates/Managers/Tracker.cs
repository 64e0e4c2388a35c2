/*
 * Tracker stage names, and a queue selector with None, Net and Location.
 */
namespace Pirates.Managers
{
    public enum Tracker
    {
        Auth,
        CheckSum,
        Initialization,
        Localization,
        Location
    }

    public enum TrackerQueue
    {
        None,
        Net,
        Location
    }
}
