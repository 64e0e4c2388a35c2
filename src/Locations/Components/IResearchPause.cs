namespace Locations.Components
{
    /// <summary>
    /// A building's component whose process pauses the research while it has time left.
    /// </summary>
    public interface IResearchPause
    {
        float RemainingTime { get; }
    }
}
