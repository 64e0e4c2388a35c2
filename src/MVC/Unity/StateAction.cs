/*
 * Action taken on an element while another state is active.
 */
namespace MVC.Unity
{
    public enum StateAction
	{
		None,
		UnloadInAnotherState,
		DeactiveInAnotherState,
		UnMediateInAnotherState,
	}
}
