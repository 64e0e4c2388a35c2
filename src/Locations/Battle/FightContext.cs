/*
 * Wraps a child Injector that holds the services of one fight. Setting Parent links the child
 * under another injector and registers this context there. The Bind overloads, Get and Instance
 * map and resolve types within the child, and Dispose disposes the injector.
 */
using System;
using Injection;
using Locations.Battle;
using Locations.Battle.Mediator;
using Locations.PathSearchers;

namespace Locations.Battle
{
	public class FightContext : IDisposable
	{
		private readonly Injector _injector = new Injector();

		public IInjector Parent
		{
			get
			{
				return _injector.Parent;
			}
			set
			{
				// Clearing Parent removes this context from the old parent. Setting one maps the
				// context in the new parent and maps IInjector in the child to the child itself.
				if (value == null && _injector.Parent != null)
				{
					_injector.Parent.Unmap<FightContext>();
				}
				_injector.Parent = value;
				if (value != null)
				{
					_injector.Parent.Map<FightContext>().ToValue(this);
					_injector.Map<IInjector>().ToValue(_injector);
				}
			}
		}

		public T Get<T>() where T : class
		{
			return _injector.Get<T>();
		}

		public void Bind<T>(object value) where T : class
		{
			_injector.Map<T>().ToValue(value);
		}

		public void Bind(Type type, object value)
		{
			_injector.Map(type).ToValue(value);
		}

		public void Bind<T>() where T : class
		{
			_injector.Map<T>().ToSingleton<T>(true);
		}

		public void Bind(object value)
		{
			_injector.Map(value.GetType()).ToValue(value);
		}

		public void Inject(object value)
		{
			_injector.Inject(value);
		}

		public T Instance<T>() where T : class
		{
			// A type that is not mapped is mapped as a singleton on first use. Injection runs on
			// every call, including for instances that were already resolved.
			T t = _injector.Get<T>();
			if (t == null)
			{
				_injector.Map<T>().AsSingleton();
				t = _injector.Get<T>();
			}
			Inject(t);
			return t;
		}

		public TFight Fight
		{
			get
			{
				return Get<TFight>();
			}
		}

		public FightInfoRecord FightInfo
		{
			get
			{
				return Get<FightInfoRecord>();
			}
		}

		public LocationActorsObjectId ActorsObjectId
		{
			get
			{
				return Instance<LocationActorsObjectId>();
			}
		}

		public void Dispose()
		{
			_injector.Dispose();
		}
	}
}
