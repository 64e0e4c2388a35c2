namespace Locations.Components
{
    /// <summary>
    /// A process that runs for a time: an upgrade, a training, a treatment, a march.
    /// </summary>
    public interface IRemainingTime
    {
        float RemainingTime { get; }
        float TotalTime { get; }
        bool CanComplete { get; }
    }
}
