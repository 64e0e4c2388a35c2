/*
 * Parameterless void delegate, distinct from Callback, so an instance of one cannot be assigned to
 * the other.
 */
namespace Pirates.UI.Windows
{
	public delegate void CancelCallback();
}
