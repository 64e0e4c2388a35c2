/*
 * Byte-array delegates and an interface raising RECEIVE with a buffer.
 */
namespace Net
{
    public delegate void Receive(byte[] buffer);
    public delegate void Packet(byte[] packet);

    public interface IReceive
    {
        event Receive RECEIVE;
    }
}
