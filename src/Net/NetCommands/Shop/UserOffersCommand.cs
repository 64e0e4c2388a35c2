/*
 * Passes a user-offers payload to OfferManager.Parse only when both the summary and its offers
 * array are non-null; otherwise the message is dropped silently.
 */
using Injection;
using Pirates.Managers;
using Pirates.Net.Summary.Shop;

namespace Net.NetCommands.Shop
{
    public class UserOffersCommand : INetCommand,
        INetCommand<UserOffersSummary>
    {
        [Inject] private OfferManager _offerManager;

        public void Execute(UserOffersSummary data)
        {
            if (data != null && data.offers != null)
                _offerManager.Parse(data);
        }
    }
}
