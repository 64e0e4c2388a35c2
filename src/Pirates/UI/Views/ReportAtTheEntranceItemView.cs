/*
 * One row of the entrance report list, showing user level, name, clan name, clan emblem, lost
 * trophies and elapsed time. SetData fills every text except the time. The time is written on each
 * timer tick through UpdateTimeAgo, using the data kept in Data.
 */
using UnityEngine;
using Pirates.UI.WindowsData;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class ReportAtTheEntranceItemView : MonoBehaviour
    {
        [SerializeField] private Text _userLevel;
        [SerializeField] private Text _userName;
        [SerializeField] private Text _clanName;
        [SerializeField] private Image _clanGerb;
        [SerializeField] private Text _trophy;
        [SerializeField] private Text _timeAgo;

        private ReportAtTheEntraiceItemData _data;

        public void SetData(ReportAtTheEntraiceItemData data)
        {
            // A null argument leaves the previous data and texts in place, so Data still returns
            // the earlier report.
            if (data == null) return;

            _data = data;
            _userName.text = data.UserName;
            _userLevel.text = data.UserLevel.ToString();
            _clanName.text = data.ClanName;
            _trophy.text = data.LostTrophy.ToString();
        }

        public void SetGerbView(AsyncSprite gerb)
        {
            // A null sprite leaves the image as it was, which for a reused row is the previous
            // report's emblem.
            if (gerb == null) return;
            AsyncImageUtils.SetSprite(_clanGerb, gerb);
        }

        public ReportAtTheEntraiceItemData Data { get { return _data; } }

        /// <summary>
        /// Not set by SetData, so a new row shows its old or prefab text until the first tick.
        /// </summary>
        public void UpdateTimeAgo(string value)
        {
            _timeAgo.text = value;
        }
    }
}
