/*
 * A small context that owns its own injector, chained to a parent context's injector when one is
 * given, and registers mediator maps as providers in it. Map reuses the provider already
 * registered for a type and creates and registers a MediatorMap only when none is found. Install
 * throws NotImplementedException.
 */
#region using

	using System;
	using MVC.Mediator;
	using Injection;
	using Context;

#endregion

namespace MVC.Mediator
{
	public class MediatorContext : IDisposable, IContext, IMediatorContext
	{
		private readonly Injector _injector;

		public MediatorContext()
		{
			_injector = new Injector();
		}

		/// <summary>
		/// Parent is set only by this constructor; the parameterless constructor leaves it null.
		/// </summary>
		public MediatorContext(IContext context)
		{
			_injector = new Injector(context.Injector);
			this.Parent = context;
		}
		
		public void Unmap<T>() where T : class
		{
			this.Unmap(typeof(T));
		}
		
		public void Unmap(Type type)
		{
			_injector.Unmap(type);
		}
		
		public IMediatorMap<T> Map<T>() where T : class
		{
			// If a provider of another kind is registered for T, the cast yields null and a new
			// MediatorMap is mapped for T.
			var result = _injector.GetProvider(typeof(T)) as MediatorMap<T>;
			if (result == null)
			{
				_injector.Map<T>().ToProvider(result = new MediatorMap<T>(_injector, typeof(T)));
			}
			return result;
		}

		public IMediatorMap Map(Type type)
		{
			var result = _injector.GetProvider(type) as MediatorMap;
			if (result == null)
			{
				_injector.Map (type).ToProvider(result = new MediatorMap(_injector, type));
			}
			return result;
		}

		/// <summary>
		/// Gets the parent <see cref="IContext"/> of the current object.
		/// </summary>
		public IContext Parent { get; private set; }

		/// <summary>
		/// Gets the injection container for the current context.
		/// </summary>
		public IInjector Injector 
		{
			get 
			{
				return _injector;
			}
		}

		public T Get<T>() where T : class 
		{
			return _injector.Get<T>();
		}

		public object Get (Type type) 
		{
			return _injector.Get (type);
		}

		public IContext Install (params object[] objects)
		{
			throw new NotImplementedException ();
		}

		#region IDisposable Implementation

			public void Dispose ()
			{
				_injector.Dispose();
			}

		#endregion
	}
}
