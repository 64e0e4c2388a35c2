/*
 * Plain data for one rotation action row, which ClanRotationActionView.SetContent copies onto its
 * widgets; UserId is kept for info clicks.
 */
using UnityEngine;

namespace Pirates.UI.Windows
{
    public class ClanRotationActionEntity
    {
        public int UserId;
        public AsyncSprite Icon;
        public string Name;
        public string Power;
        public AsyncSprite ActionIcon;
        public string ActionText;
        public string Time;
    }
}
