/*
 * Plain record of a type, an id and a level.
 */
namespace Common.Data
{
	public class ResearchSummary
	{
		public int type;

		public int id;

		public int level;
	}
}
