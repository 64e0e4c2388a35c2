/*
 * Assault window actions where None is zero and the rest follow implicitly, Start 1 through
 * KickSelf 9.
 */
namespace Pirates.UI.Views
{
	public enum AssaultsWindowActionType
	{
		None = 0x00,		
			
		Start,
		StartError,
		
		CancelGathering,	
		
		SpeedUp,
		CancelMarch,
		
		UnlockSlot,
		
		TakePart,
		KickPlayer,
		
		KickSelf
	}
}
