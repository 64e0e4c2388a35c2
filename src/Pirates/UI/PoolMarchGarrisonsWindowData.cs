/*
 * Window data naming the tab to select for the pool, march and garrison window; the parameterless
 * form picks the pool tab.
 */
using Pirates.UI.Views;

namespace Pirates.UI 
{
	public class PoolMarchGarrisonsWindowData : Managers.WindowData
	{
        public PoolMarchGarrisonsWindowData()
            :base()
        {
            SelectedTab = PoolMarchGarrisonsTab.Pool;
        }

        public PoolMarchGarrisonsWindowData(PoolMarchGarrisonsTab selectedTab)
            :base()
        {
            SelectedTab = selectedTab;
        }

        public PoolMarchGarrisonsTab SelectedTab;
	}
}
