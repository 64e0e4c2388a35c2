/*
 * State passed into the clan create window: the tab to open, a requests sub-tab and draft clan
 * fields. The window mediator writes OpenTabId back on every tab switch, so the data keeps the
 * last open tab.
 */
using Pirates.Managers;
using Pirates.Managers.Actions;
using UnityEngine;

namespace Pirates.UI.Windows
{
    public class ClanCreateWindowData : WindowData
    {
        public ClanCreateTabId OpenTabId;
        public ClanCreateRequestsTab RequestsTab;
        public string ClanName;
        public string GerbKey;
        public string ClanDescription;
        public int ClanType;
        public string RegionKey;

        /// <summary>
        /// Leaves every field at its default, including a null GerbKey.
        /// </summary>
        public ClanCreateWindowData()
        {
        }

        public ClanCreateWindowData(ClanCreateTabId openTabId, ClanCreateRequestsTab requestsTab)
        {
            OpenTabId = openTabId;
            RequestsTab = requestsTab;
        }
        
        /// <summary>
        /// Uses the same default gerb key that GerbMediator.Initialize applies.
        /// </summary>
        public ClanCreateWindowData(ClanCreateTabId openTabId)
        {
            OpenTabId = openTabId;
            GerbKey = "0_0_0_6_1";
        }
        
        public ClanCreateWindowData(ClanCreateTabId openTabId, string gerb)
        {
            OpenTabId = openTabId;
            GerbKey = gerb;
        }
        
        public ClanCreateWindowData(ClanCreateTabId openTabId, string gerb, string regionKey)
        {
            OpenTabId = openTabId;
            GerbKey = gerb;
            RegionKey = regionKey;
        }
    }
}
