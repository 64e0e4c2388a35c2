/*
 * Builds fights from a FightInfoRecord inside the shared FightContext and keeps them until they
 * are disposed. Instantiate binds the record, both sides, the mediator factories, a seeded Random
 * and a TFightContext. It then picks the fight class, injects it, binds it under its classes and
 * initializes it. Dispose disposes the context's factories and LocationActorsObjectId, then every
 * fight still in the list.
 */
using System;
using System.Collections.Generic;
using Injection;
using Locations.Battle.Mediator;
using Locations.PathSearchers;

namespace Locations.Battle
{
	public class FightFactory : IDisposable
	{
		[Inject]
		private FightContext _fightContext;

		private readonly List<TFight> _instances = new List<TFight>();

		public TFight Instantiate(FightInfoRecord data)
		{
			TFightContext tFightContext = new TFightContext(data, _fightContext);
			_fightContext.Bind(data);
			_fightContext.Bind(data.attacker);
			_fightContext.Bind(data.defender);
			_fightContext.Bind<FightBuildingMediatorFactory>();
			_fightContext.Bind<FightUnitMediatorFactory>();
			_fightContext.Bind<FightDamageMediatorFactory>();
			_fightContext.Bind<FightSpellMediatorFactory>();
			_fightContext.Bind<LocationActorsObjectId>();
			_fightContext.Bind<Locations.PathSearchers.Random>(new Locations.PathSearchers.Random(data.seed));
			_fightContext.Bind<TFightContext>(tFightContext);
			TFight tFight;
			// The Replay play type takes priority over the fight type. Fight types not listed fall
			// back to FightRealtime, as the two attack types do.
			if (data.playType == FightPlayType.Replay)
			{
				tFight = new TFightReplay(tFightContext);
			}
			else
			{
				switch (tFightContext.FightType)
				{
				case TFightType.SingleAttack:
				case TFightType.AssaultAttack:
					tFight = new FightRealtime(tFightContext);
					break;
				case TFightType.ftTutorial:
					tFight = new TFightTutorial(tFightContext);
					break;
				case TFightType.ftTutorialDefense:
					tFight = new TFightTutorialDefense(tFightContext);
					break;
				default:
					tFight = new FightRealtime(tFightContext);
					break;
				}
			}
			// Injection comes before the type bindings and InitializeFight, so the fight's fields
			// are set when it initializes.
			_fightContext.Inject(tFight);
			_fightContext.Bind<TFightBase>(tFight);
			// Binds the fight under its concrete class and each parent class up to, but not
			// including, TFightBase. For example, a TFightTutorial is bound as TFightTutorial and
			// as each class above it. The loop also stops if the chain ends without reaching
			// TFightBase.
			Type baseType = tFight.GetType();
			while (baseType != typeof(TFightBase))
			{
				_fightContext.Bind(baseType, tFight);
				baseType = baseType.BaseType;
				if (baseType == null)
				{
					break;
				}
			}
			tFight.InitializeFight();
			AddActions(tFight, data.actions);
			_instances.Add(tFight);
			return tFight;
		}

		private void AddActions(TFight fight, FightActionRecord[] actions)
		{
			if (actions != null && actions.Length > 0)
			{
				foreach (FightActionRecord action in actions)
				{
				}
			}
		}

		/// <summary>
		/// Disposes one fight and removes it from the list. A null fight is ignored.
		/// </summary>
		public void Dispose(TFight fight)
		{
			if (fight != null)
			{
				fight.Dispose();
				_instances.Remove(fight);
			}
		}

		public void Dispose()
		{
			if (_fightContext != null)
			{
				IDisposable[] disposables = new IDisposable[]
				{
					_fightContext.Get<FightBuildingMediatorFactory>(),
					_fightContext.Get<FightUnitMediatorFactory>(),
					_fightContext.Get<FightDamageMediatorFactory>(),
					_fightContext.Get<FightSpellMediatorFactory>(),
					_fightContext.Get<LocationActorsObjectId>()
				};
				foreach (IDisposable disposable in disposables)
				{
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
			}
			foreach (TFight instance in _instances)
			{
				instance.Dispose();
			}
			_instances.Clear();
		}
	}
}
