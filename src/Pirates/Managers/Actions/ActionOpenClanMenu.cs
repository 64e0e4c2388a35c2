namespace Pirates.Managers.Actions
{
    /// <summary>
    /// The action of a system message: opens the player's clan window (sent when a join request is approved).
    /// </summary>
    public class ActionOpenClanMenu : ActionOpenClanWindow
    {
        public ActionOpenClanMenu()
        {
        }
    }
}
