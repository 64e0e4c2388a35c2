/*
 * Read-only data for the log window mediator, exposing the IsOpenWithDebugConsole flag.
 */
namespace Pirates.UI.WindowsData
{
	public interface ILogWindowMediatorData
	{
		bool IsOpenWithDebugConsole { get; }
	}
}
