namespace Processors
{
    /// <summary>
    /// Marks an installed object whose [NetConnectionHandler] methods NetConnectionProcessor calls on connection
    /// events.
    /// </summary>
    public interface INetConnectionHandler
    {
    }
}
