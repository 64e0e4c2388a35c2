/*
 * Queues an action that opens the base transfer popup with the transfer's id, name and remaining
 * time.
 */
using Injection;
using Map;
using Managers;
using Net;
using Pirates.Managers.Actions;

namespace Map
{
    public sealed class TransferInfoCommand : INetCommand<TransferInfo>
    {
        [Inject]
        private ActionManager _actionManager;

        public void Execute(TransferInfo data)
        {
            _actionManager.AddAction(new ActionMapOpenBaseTransferPopUp(data));
        }
    }
}
