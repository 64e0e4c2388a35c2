/*
 * Typed mediator provider: after the base creates the expected object, a mediator that implements
 * IMediator<T> receives it as Target and is then asked to Mediate it. UnProvide calls UnMediate
 * and clears Target before the base disposes the object.
 */
#region using

	using System;
	using Injection;
	using MVC.Mediator;

#endregion

namespace MVC.Mediator
{
	public class DefaultMediatorTargetProvider<T> : DefaultMediatorTargetProvider
	{
		private IMediator<T> _target;

		public DefaultMediatorTargetProvider ()
		{

		}

		public override void Provide (object mediator, Type expected)
		{
			base.Provide(mediator, expected);
			_target = mediator as IMediator<T>;
			if (_target != null)
			{
				_target.Target = (T)_expectedResult;
				_target.Mediate(_expectedResult);
			}
		}

		public override void UnProvide()
		{
			if (_target != null)
			{
				_target.UnMediate ();
				_target.Target = default(T);
				_target = null;
			}
			base.UnProvide ();
		}

		public override void Dispose()
		{
			base.Dispose ();
			_target = null;
		}
	}
}
