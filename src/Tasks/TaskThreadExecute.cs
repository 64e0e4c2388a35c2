/*
 * Main (0, the default) or Background as the thread for running a task.
 */
namespace Tasks
{
	public enum TaskThreadExecute
	{
		Main,
		Background
	}
}
