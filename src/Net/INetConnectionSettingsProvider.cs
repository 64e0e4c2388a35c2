/*
 * Supplies host, port, auto-connect flag and id for a connection.
 */
namespace Net
{
    public interface INetConnectionSettingsProvider
    {
        string Host { get; }
        int Port { get; }
        bool AutoConnect { get; }
        string Id { get; }
    }
}
