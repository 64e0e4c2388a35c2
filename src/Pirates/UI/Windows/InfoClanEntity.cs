/*
 * Plain data carrier holding a flag for hiding buttons and the label strings for the clan info
 * actions.
 */
namespace Pirates.UI.Windows
{
    public class InfoClanEntity
    {
        #region set and get

        public bool HideButtons;
        public string Wall;
        public string Statistic;
        public string Rotation;
        public string Battle;
        public string Help;
        public string Shop;
        public string Assault;
        public string Exit;

        #endregion
    }
}
