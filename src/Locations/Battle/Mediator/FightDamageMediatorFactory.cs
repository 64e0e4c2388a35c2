/*
 * Pools damage mediators by concrete type. Instantiate reuses the oldest pooled mediator of type T
 * or creates a new one, and in both cases injects it and sets its content from the damage.
 * Dispose(mediator) returns a mediator to its type's list; Dispose() clears every pool.
 */
using System;
using System.Collections.Generic;
using Injection;

namespace Locations.Battle.Mediator 
{
	/**
	 * Фабрика для создания медиатора FightDamageMediator
	 * */
	public class FightDamageMediatorFactory : IDisposable
	{
		[Inject]
		private FightContext _fightContext;

		private readonly Dictionary<Type, List<FightDamageMediator>> _pool = new Dictionary<Type, List<FightDamageMediator>>();
		
		public T Instantiate<T>(TFightDamageBase damage) where T : FightDamageMediator, new()
		{
			List<FightDamageMediator> list;
			
			// The Count check also skips types whose list was emptied by earlier reuse.
			if (_pool.TryGetValue(typeof(T), out list) && list.Count > 0)
			{
				var item = list[0];
				list.RemoveAt(0);
				// The pool is keyed by GetType on return and by typeof(T) here, so the item taken
				// is exactly a T.
				return SetData(item, damage) as T;
			}
			
			var instance = new T();
			return SetData(instance, damage) as T;
		}
		
		public void Dispose(FightDamageMediator mediator)
		{
			List<FightDamageMediator> list;
			
			if (_pool.TryGetValue(mediator.GetType(), out list))
			{
				list.Add(mediator);
			}
			else
			{
				list = new List<FightDamageMediator>();
				list.Add(mediator);
				_pool.Add(mediator.GetType(), list);
			}
		}
		
		//=========================
		
		private FightDamageMediator SetData(FightDamageMediator result, TFightDamageBase damage)
		{
			_fightContext.Inject(result);
			result.SetContent(damage);
			return result;
		}
		
		public void Dispose()
		{
			_fightContext = null;
			_pool.Clear();
		}
	}
}
