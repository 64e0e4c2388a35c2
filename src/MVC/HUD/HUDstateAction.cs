/*
 * Action taken on a HUD element while another state is active.
 */
namespace MVC.HUD
{
    public enum HUDStateAction
	{
		None,
		UnloadInAnotherState,
		DeactiveInAnotherState,
		UnMediateInAnotherState,
	}
}
