/*
 * Tutorial elements mediator whose view is active as soon as it is mediated.
 */
namespace Pirates.UI.Tutorial
{
	public sealed class TutorialElementsMediator : TutorialMediator<TutorialElementsView>
	{
		public TutorialElementsMediator() : base(true)
		{
		}
	}
}
