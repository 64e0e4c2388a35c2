/*
 * Delegate signature for a callback that takes one integer march id and returns nothing.
 */
namespace Pirates.Managers.Actions
{
	public delegate void GarrisonSuccessCancelCallback(int marchId);
}
