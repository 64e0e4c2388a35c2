/*
 * Void delegate type that receives the message text as its only string argument.
 */
namespace Pirates.UI.Windows
{
	public delegate void SendCallback(string message);
}
