/*
 * Result of an asynchronous prefs read: the value, a completion flag and a Completed event.
 */
namespace Utilities
{
	public interface IPrefsGetAsyncResult<T>
	{
		event System.Action<T> Completed;

		T Result{ get; }
		bool IsCompleted{ get; }
	}
}
