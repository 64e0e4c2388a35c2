/*
 * Plain data for the create clan tab: localized titles, defaults and warnings for each form
 * section, the region's icon and name, price text and a resource id.
 */
using UnityEngine;

namespace Pirates.UI.Windows
{
    public class CreateClanTabEntity
    {
        public string ClanNameTitle;
        public string ClanName;
        public string ClanNameDefault;
        public string ClanMaxChars;
        
        public string ClanGerbTitle;
        public string Edit;

        public string ClanDescriptionTitle;
        public string ClanDescription;
        public string ClanDescriptionDefault;
        public string ClanDescriptionWarning;

        public string TypeClanTitle;
        public string TypeClan;

        public string RegionTitle;
        public AsyncSprite RegionIcon;
        public string RegionName;
        public string CreateTitle;
        public string Price;
        public string CreateClanText;
        public int ResourceId;
    }
}
