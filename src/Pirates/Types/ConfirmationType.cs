/*
 * Integer codes 0 to 3 for confirmation prompts: buying gold, wood or crystal, or a plain OK
 * button.
 */
namespace Pirates.Types
{
	public class ConfirmationType
	{
		public const int BUY_GOLD = 0;
		public const int BUY_WOOD = 1;
		public const int BUY_CRYSTAL = 2;
		public const int OK_BUTTON = 3;
	}
}
