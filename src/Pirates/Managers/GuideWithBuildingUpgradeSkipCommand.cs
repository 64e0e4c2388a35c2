namespace Pirates.Managers
{
    /// <summary>
    /// Ends the guide step when the building's upgrade window is closed.
    /// </summary>
    public sealed class GuideWithBuildingUpgradeSkipCommand : GuideSkipCommand
    {
    }
}
