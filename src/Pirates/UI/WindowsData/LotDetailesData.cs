/*
 * Window data naming the purchase to show, and LotDetailesMediator closes its window when the id
 * is negative.
 */
using Pirates.Managers;

namespace Pirates.UI.WindowsData
{
    public class LotDetailesData : WindowData
    {
        public int  PurchaseId;
        
        public LotDetailesData(int purchaseId)
        {
            PurchaseId = purchaseId;
        }
    }
}
