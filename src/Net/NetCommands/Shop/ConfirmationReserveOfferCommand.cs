/*
 * Defines a payload holding a single offer id, and a handler that forwards that id to
 * PurchaseManager.ConfirmReserveOffer. A null payload is ignored.
 */
using Injection;
using Integration;

namespace Net.NetCommands.Shop
{

    public class ConfirmationReserveOfferSummary
    {
        public int id;
    }

    public class ConfirmationReserveOfferCommand : INetCommand, INetCommand<ConfirmationReserveOfferSummary>
    {
        [Inject] private  PurchaseManager _purchaseManager;

        public void Execute(ConfirmationReserveOfferSummary data)
        {
            if (data == null)
                return;

            _purchaseManager.ConfirmReserveOffer(data.id);
        }
    }
}
