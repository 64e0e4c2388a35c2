/*
 * Lets a mediator that implements IMediator receive the created object through Mediate. The
 * mediator is asked to UnMediate before the base releases that object.
 */
#region using

	using System;
	using Injection;
	using MVC.Mediator;

#endregion

namespace MVC.Mediator
{
	public class DefaultMediatorTargetProvider : DefaultTargetProvider
	{
		private IMediator _target;

		public DefaultMediatorTargetProvider ()
		{

		}

		public override void Provide (object mediator, Type expected)
		{
			base.Provide(mediator, expected);
			_target = mediator as IMediator;
			if (_target != null)
			{
				_target.Mediate(_expectedResult);
			}
		}

		public override void UnProvide()
		{
			if (_target != null)
			{
				_target.UnMediate ();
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
