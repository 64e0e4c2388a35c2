/*
 * Task lifecycle states; Running is first, so it is the zero default.
 */
namespace Tasks
{
	public enum TaskState
	{
		Running,
		AbortRequested,
		Aborted,
		Completed,
		CompletedAndWait
	}
}
