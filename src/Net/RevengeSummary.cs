/*
 * Payload naming a battle report by id, together with a take flag.
 */
namespace Net
{
	public class RevengeSummary
	{
		public int id;

		public bool take;
	}
}
