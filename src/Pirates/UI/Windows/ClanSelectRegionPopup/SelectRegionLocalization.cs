/*
 * One picker entry made of the key passed back on selection, the localized display name and the
 * icon.
 */
using UnityEngine;

namespace Pirates.UI.Windows.ClanSelectRegionPopup
{
    public class SelectRegionLocalization
    {
        public string Key;
        public string Name;
        public AsyncSprite Icon;

        public SelectRegionLocalization(){}

        public SelectRegionLocalization(string key, string name, AsyncSprite icon)
        {
            Key = key;
            Name = name;
            Icon = icon;
        }
    }
}
