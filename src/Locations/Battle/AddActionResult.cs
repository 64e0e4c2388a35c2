/*
 * Holds an add-action error or the added record, and an error converts implicitly into a result.
 */
namespace Locations.Battle
{
	public class AddActionResult
	{
		public AddActionError Error;
		public FightActionRecord Action;

		public static implicit operator AddActionResult (AddActionError error)
		{
			return new AddActionResult {Error = error};
		}
	}
}
