/*
 * Abstract base that gives behaviours an Enabled flag, which starts true and can only be changed
 * by subclasses.
 */
using MVC.Initializations;


namespace Managers
{
	public abstract class IBehaviour : IInitialize
	{
		private bool _enabled = true;
		
		protected IBehaviour()
		{
		}
		
		
		public virtual bool Enabled
		{ 
			get { return _enabled; }
	        protected set { _enabled = value; }
		}
	}
}
