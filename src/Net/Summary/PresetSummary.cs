/*
 * Pairs a preset number with an object id.
 */
namespace Net.Summary
{
	public class PresetSummary
	{
		public int preset;

		public int objectId;
	}
}
