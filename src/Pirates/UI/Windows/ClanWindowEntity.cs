/*
 * Text and icon values that ClanWindowMediator fills for the clan window header and tab labels and
 * passes to ClanWindowView.SetContent; TabId is not set there.
 */
using UnityEngine;

namespace Pirates.UI.Windows
{
    public class ClanWindowEntity
    {
        public ClanTabId TabId;

        public string Info;
        public string Clan;
        public string Search;

        public string RatingTitle;
        public string Rating;

        public string RegionTitle;
        public AsyncSprite RegionIcon;
        public string Region;

        public string ClanTypeTitle;
        public string Type;

        public string MemberTitle;
        public string Member;
    }
}
