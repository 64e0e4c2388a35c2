/*
 * Base for a tab's mediator. Subclasses override Mediate and UnMediate to bind and unbind a view,
 * while OnShow and OnHide set Active.
 */
using System;
using Pirates.Managers;
using Pirates.UI.Views;

namespace Pirates.UI.Mediators
{
	public class TabMediator
	{
		public TabMediator ()
		{
		}

		public int Index{get; private set;}

		public bool Active { get; private set; }

		public WindowData Data { get; set; }

		public virtual void Mediate(HeroBaseView view)
		{
			
		}

		public virtual void UnMediate()
		{
			
		}

		public virtual void OnShow()
		{
			Active = true;
		}

		public virtual void OnHide()
		{
			Active = false;	
		}


	}
}
