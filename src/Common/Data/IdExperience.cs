/*
 * Plain record pairing an id with an experience amount.
 */
namespace Common.Data
{
	public class IdExperience
	{
		public int id;

		public int experience;
	}
}
