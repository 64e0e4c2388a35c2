/*
 * Plain record pairing an id with a time value.
 */
namespace Common.Data
{
	public class IdTime
	{
		public int id;

		public int time;
	}
}
