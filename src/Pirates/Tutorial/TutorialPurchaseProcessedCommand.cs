using Net;
using Net.Summary;
using Net.Summary.Purchases;

namespace Pirates.Tutorial
{
    /// <summary>
    /// Accepts processed-purchase summaries and does nothing with them. TutorialConfig maps it in
    /// at step 1.
    /// </summary>
    public class TutorialPurchaseProcessedCommand : INetCommand, INetCommand<PurchasesProcessedSummary>
    {
        public void Execute(PurchasesProcessedSummary data)
        {
        }
    }
}
