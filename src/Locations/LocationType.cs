namespace Locations
{
    /// <summary>
    /// The kind of location a location packet describes.
    /// </summary>
    public enum LocationType
    {
        Normal,
        Battle,
        Offline,
        Constructor,
    }
}
