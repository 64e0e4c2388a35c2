/*
 * Points the network connection at the host and port given in a ConnectSummary, then reconnects.
 */
using Net;
using UnityEngine;

namespace Net
{
    public class ConnectSummary
    {
        public string host;
        public int port;
    }

    public class ConnectCommand : INetCommand, INetCommand<ConnectSummary>
    {
        [Injection.Inject]
        NetConnection _netConnection;

        public ConnectCommand()
        {
        }

        public void Execute(ConnectSummary data)
        {
            // DeveloperHost and DeveloperPort are both assigned before Reconnect, so the reconnect
            // runs with the new pair already in place.
            _netConnection.DeveloperHost = data.host;
            _netConnection.DeveloperPort = data.port;

            _netConnection.Reconnect();
        }
    }
}
