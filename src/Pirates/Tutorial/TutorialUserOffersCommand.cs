using Injection;
using Net;
using Pirates.Net.Summary.Shop;

namespace Pirates.Tutorial
{
    /// <summary>
    /// Passes each received user offers summary to the tutorial manager's SavePaidItems.
    /// TutorialConfig maps it in at step 1.
    /// </summary>
    public sealed class TutorialUserOffersCommand : INetCommand, INetCommand<UserOffersSummary>
    {
        [Inject]
        private TutorialManager _tutorialManager;

        public void Execute(UserOffersSummary data)
        {
            _tutorialManager.SavePaidItems(data);
        }
    }

}
