/*
 * Contract for an entry that reports an integer id and an integer position through two methods.
 */
namespace Pirates.UI.Models
{
	public interface ITopModel
	{
		int GetId();
		int GetPosition();
	}
}
