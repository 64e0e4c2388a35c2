/*
 * Integer codes for an answer state: no answer yet, confirmed or rejected.
 */
namespace Pirates.Types
{
	public class ChatStatusType
	{
		public const int NoAnswer = 0;
		public const int Confirmed = 1;
		public const int Rejected = 2;
	}
}
