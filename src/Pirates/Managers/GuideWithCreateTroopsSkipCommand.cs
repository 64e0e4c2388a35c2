namespace Pirates.Managers
{
    /// <summary>
    /// Ends the guide step when the troops window is closed.
    /// </summary>
    public sealed class GuideWithCreateTroopsSkipCommand : GuideSkipCommand
    {
    }
}
