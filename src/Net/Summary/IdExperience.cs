/*
 * Pairs an id with experience; battle reports use it for heroes.
 */
namespace Net.Summary
{
	public class IdExperience
	{
		public int id;
		public int experience;
	}
}
