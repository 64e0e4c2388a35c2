/*
 * Window data carrying one ScrollToTop flag, true unless the bool constructor sets otherwise.
 */
using UnityEngine;

namespace Pirates.UI.Windows
{
    public class ShopGemsData : Pirates.Managers.WindowData
    {
        public bool ScrollToTop = true;
        public ShopGemsData() { }
        public ShopGemsData(bool scrollToTop)
        {
            this.ScrollToTop = scrollToTop;
        }
    }
}
