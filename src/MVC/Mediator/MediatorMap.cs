/*
 * Typed mediator map whose ApplyMediatorProvider obtains a provider from GetMediatorProvider,
 * injects it through the shared injector, and has it provide the result for the current expected
 * type.
 */
#region using

	using System;
	using Injection;
	using MVC.Mediator;

#endregion

namespace MVC.Mediator
{
	public class MediatorMap<T> : MediatorMap, IMediatorMap, IMediatorMap<T>, IMediatorTarget, IMediatorTarget<T> where T : class
	{
		public MediatorMap(IInjector injector, Type mapType) : base(injector, mapType)
		{
		}

		protected override void ApplyMediatorProvider(object result)
		{
			_mediatorProvider = this.GetMediatorProvider();
			_injector.Inject(_mediatorProvider);
			_mediatorProvider.Provide(result, _expected);
		}

		public IMediatorMap<T> Target<TTypeTo> (IMediatorProvider<T> provider = null) where TTypeTo : class
		{
			// Disposes the previous target before replacing the provider. The expected type is set
			// to TTypeTo.
			this.DisposeTarget ();
			_expected = typeof(TTypeTo);
			_mediatorProvider = provider;
			// Returns the map itself so that calls can be chained.
			return this;
		}
	}
}
