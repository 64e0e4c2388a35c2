namespace Pirates.Managers
{
    /// <summary>
    /// Ends the guide step when the shop window with the tab is closed.
    /// </summary>
    public sealed class GuideWithTabSkipCommand : GuideSkipCommand
    {
    }
}
