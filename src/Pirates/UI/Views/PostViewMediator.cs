/*
 * Pairs a post tab mediator with its tab view.
 */
using Pirates.UI.Mediators;
using Pirates.UI.Entity;

namespace Pirates.UI.Views
{
	public class PostViewMediator
	{
		public PostViewMediator (PostTabMediator mediator, PostTabView view)
		{
			Mediator = mediator;
			View = view;
		}

		public PostTabMediator Mediator { get; set; }
		public PostTabView View { get; set; }
	}
}
