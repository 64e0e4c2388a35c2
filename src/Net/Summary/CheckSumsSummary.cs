/*
 * Holds one checksum string, stored in the basicInfo field.
 */
namespace Net.Summary
{
	public class CheckSumsSummary
	{
		public string basicInfo;
	}
}
