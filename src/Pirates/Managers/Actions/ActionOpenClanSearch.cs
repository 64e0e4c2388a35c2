using Pirates.UI.Windows;

namespace Pirates.Managers.Actions
{
    /// <summary>
    /// The action of a system message: opens the clan search (sent when the player is out of a clan).
    /// </summary>
    public class ActionOpenClanSearch : ActionOpenClanWindow
    {
        public ActionOpenClanSearch()
            : base(ClanCreateTabId.SEARCH)
        {
        }
    }
}
