/*
 * Contract with just two calls, Show and Hide.
 */
namespace Pirates.UI.Tutorial
{
	public interface ITutorialMediator
	{
		void Show();
		void Hide();
	}
}
