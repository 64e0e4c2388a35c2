/*
 * Plain data handed to HelpPlayerTabView.SetContent: the request rows plus the label texts it
 * copies into its text fields.
 */
using System.Collections.Generic;
using Pirates.UI.Windows.Elements;

namespace Pirates.UI.Windows
{
    public class HelpPlayerTabEntity
    {
        public List<ClanHelpPlaceholderEntity> Items;

        public string EmptyText;
        public string DailyPoints;
        public string LoyaleTitle;
        public string Loyale;
        public string ProwessTitle;
        public string Prowess;

        public string HelpText;
        public string HelpAll;
    }
}
