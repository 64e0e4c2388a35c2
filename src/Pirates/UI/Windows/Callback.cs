/*
 * Parameterless void delegate type; any method or lambda of that shape can be assigned.
 */
namespace Pirates.UI.Windows
{
	public delegate void Callback();
}
