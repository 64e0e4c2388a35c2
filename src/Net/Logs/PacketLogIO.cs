/*
 * Marks a logged packet as incoming or outgoing.
 */
namespace Net.Logs
{
    public enum PacketLogIO
    {
        In,
        Out,
    }
}
