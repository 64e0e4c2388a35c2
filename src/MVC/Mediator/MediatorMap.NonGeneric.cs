/*
 * Binds one mapped type to a value source (factory, fixed value, singleton or any IProvider). On
 * the first Apply after setup or after a target change, it passes the produced object and an
 * expected type to a mediator provider. Setup calls return this for chaining, and the last To call
 * wins. Dispose releases the mediator provider and, if it is disposable, the last result.
 */
using System;
using Injection;

namespace MVC.Mediator {
	public class MediatorMap : IDisposable, IProvider, IMediatorTarget, IMediatorMap {
		protected IInjector _injector;
		protected IProvider _provider;
		protected Type _expected;
		protected IMediatorProvider _mediatorProvider;
		protected Type _mediatorProviderType;
		protected Type _mapType;
		protected bool _provided;
		private object _result;
		public MediatorMap(IInjector injector, Type mapType) {
			// Its own Injector, built from the passed one, is used to resolve and inject the
			// mediator provider.
			this._injector = new Injector(injector);
			this._mapType = mapType;
		}
		public IMediatorTarget ToFactory<TF>() where TF : class {
			return ToFactory(typeof(TF));
		}
		public IMediatorTarget ToFactory(Type type) {
			// Interfaces and abstract types cannot be constructed, so they are rejected with
			// ArgumentException.
			if (type.IsInterface || type.IsAbstract) {
				throw new ArgumentException();
			}
			IProvider provider = new FactoryProvider(this._mapType, type, true);
			return ToProvider(provider);
		}
		public IMediatorTarget AsFactory() {
			if (this._mapType.IsInterface || this._mapType.IsAbstract) {
				throw new ArgumentException();
			}
			return ToFactory(this._mapType);
		}
		public IMediatorTarget ToValue(object value) {
			IProvider provider = new ValueProvider(this._mapType, value);
			return ToProvider(provider);
		}
		public IMediatorTarget ToSingleton<TS>(bool oneInstance = true) where TS : class {
			return ToSingleton(typeof(TS), oneInstance);
		}
		public IMediatorTarget ToSingleton(Type type, bool oneInstance = true) {
			if (type.IsInterface || type.IsAbstract) {
				throw new ArgumentException();
			}
			IProvider provider = new SingletonProvider(this._mapType, type, oneInstance);
			return ToProvider(provider);
		}
		public IMediatorTarget ToProvider(IProvider provider) {
			this._provider = provider;
			return this;
		}
		public IMediatorTarget AsSingleton() {
			if (this._mapType.IsInterface || this._mapType.IsAbstract) {
				throw new ArgumentException();
			}
			return ToSingleton(this._mapType);
		}
		public IMediatorMap Target<T>(IMediatorProvider provider = null) where T : class {
			return Target(typeof(T), provider);
		}
		public IMediatorMap Target(Type type, IMediatorProvider provider = null) {
			// Calls UnProvide and Dispose on the current mediator provider and clears _provided,
			// so the next Apply provides again to the new target.
			DisposeTarget();
			this._expected = type;
			this._mediatorProvider = provider;
			return this;
		}
		public IMediatorMap TargetProvider<T>() where T : IMediatorProvider {
			DisposeTarget();
			// DisposeTarget has nulled the instance, so the next first Apply builds one of this
			// type.
			this._mediatorProviderType = typeof(T);
			return this;
		}
		public virtual object Apply(IInjector injector, Type type) {
			// Without a binding, this falls back to a singleton of the map type, which throws
			// ArgumentException for an interface or abstract map type.
			if (this._provider == null) {
				AsSingleton();
			}
			this._result = this._provider.Apply(injector, type);
			// The mediator provider runs once per setup; later Apply calls only refresh _result
			// from the provider.
			if (!this._provided) {
				this._provided = true;
				ApplyMediatorProvider(this._result);
			}
			return this._result;
		}
		protected virtual void DisposeTarget() {
			if (this._mediatorProvider != null) {
				this._mediatorProvider.UnProvide();
				this._mediatorProvider.Dispose();
				this._mediatorProvider = null;
			}
			this._mediatorProviderType = null;
			this._provided = false;
		}
		protected virtual void ApplyMediatorProvider(object result) {
			// Order matters: the provider is obtained, then given its dependencies, then handed
			// the result and the expected type.
			this._mediatorProvider = GetMediatorProvider();
			this._injector.Inject(this._mediatorProvider);
			this._mediatorProvider.Provide(result, this._expected);
		}
		protected virtual IMediatorProvider GetMediatorProvider() {
			if (this._mediatorProvider == null) {
				if (this._mediatorProviderType != null) {
					// Mapped as a factory just to resolve one instance, then unmapped, so no
					// mapping for it remains.
					this._injector.Map(this._mediatorProviderType).AsFactory();
					this._mediatorProvider = (this._injector.Get(this._mediatorProviderType) as IMediatorProvider);
					this._injector.Unmap(this._mediatorProviderType);
				} else {
					this._mediatorProvider = new DefaultTargetProvider();
				}
			}
			return this._mediatorProvider;
		}
		public virtual void Dispose() {
			DisposeTarget();
			if (this._result != null) {
				IDisposable disposable = this._result as IDisposable;
				if (disposable != null) {
					disposable.Dispose();
				}
				this._result = null;
			}
			this._provided = false;
			this._injector = null;
			this._provider = null;
			this._expected = null;
			this._mediatorProvider = null;
			this._mapType = null;
		}
	}
}
