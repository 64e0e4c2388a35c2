using Injection;
using Map;
using Map.Net.Commands;
using Net;

namespace Pirates.Tutorial
{
    
    /// <summary>
    /// Ignores the transfer info payload and only sends a map transfer request through the map
    /// server request service.
    /// </summary>
    public sealed class TutorialTransferInfoCommand : INetCommand, INetCommand<TransferInfo>
    {
        [Inject]
        private MapServerRequest _mapServerRequest;

        public void Execute(TransferInfo data)
        {
            _mapServerRequest.mapTransfer();
        }
    }

}
