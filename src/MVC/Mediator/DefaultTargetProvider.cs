/*
 * Creates the object that a mediator works on and injects the mediator with it.
 */
#region using

	using System;
	using Injection;
	using MVC.Mediator;

#endregion

namespace MVC.Mediator
{
	public class DefaultTargetProvider : IDisposable, IMediatorProvider
	{
		[Inject]
		protected IInjector _injector;

		protected object _expectedResult;

		public DefaultTargetProvider ()
		{

		}

		public virtual void Provide (object mediator, Type expected)
		{
			// The expected type is mapped as a singleton only for this call, so Get and the
			// following injection share one instance, and the mapping is then removed again.
			_injector.Map (expected).AsSingleton ();
			_expectedResult = _injector.Get (expected);
			_injector.Inject (mediator);
			_injector.Unmap (expected);
		}

		public virtual void UnProvide()
		{
			// The created object is disposed if it is disposable and then dropped, so a second
			// call does nothing.
			if (_expectedResult != null)
			{
				var disposable = _expectedResult as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
				_expectedResult = null;
			}
		}

		public virtual void Dispose()
		{
			this.UnProvide();
			_injector = null;
			_expectedResult = null;
		}
	}
}
