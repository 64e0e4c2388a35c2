/*
 * Performs an action given an id and two int parameters.
 */
namespace Pirates.Managers
{
	public interface ICampainAction{
		void DoAction(int id, int param1, int param2);
	}
}
