/*
 * Keeps a tab mediator and its view together as one pair.
 */
using Pirates.UI.Mediators;

namespace Pirates.UI.Views
{
	public class ViewMediator
	{
		public ViewMediator(TabMediator mediator, HeroBaseView view)
		{
			this.Mediator = mediator;
			this.View = view;
		}

		public TabMediator Mediator { get; set; }

		public HeroBaseView View { get; set; }
	}
}
