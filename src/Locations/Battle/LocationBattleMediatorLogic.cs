/*
 * Keeps a list of fight mediators and, on each logic tick, updates each non-null one with the game
 * time and frame delta. Remove disposes the mediator and nulls its slot. The tick loop shifts
 * later mediators down over those null slots while keeping their order.
 */
using System.Collections.Generic;
using Locations.Battle.Mediator;
using Locations.Logics;
using Locations;
using Locations;
using UnityEngine;

namespace Locations.Battle
{
	public class LocationBattleMediatorLogic : LocationLogic
	{
		private readonly List<FightMediator> _mediators = new List<FightMediator>();

		/// <summary>
		/// Adding a mediator that is already listed does nothing, so each mediator is updated at
		/// most once per tick.
		/// </summary>
		public void Add(FightMediator mediator)
		{
			if (!_mediators.Contains(mediator))
			{
				_mediators.Add(mediator);
			}
		}

		public void Remove(FightMediator mediator)
		{
			var n = _mediators.IndexOf(mediator);
			if (n != -1)
			{
				_mediators[n] = null;
				mediator.Dispose();
			}
		}

		protected override void Initialize()
		{
			base.Initialize();
			LogicTick += LogicTickHandler;
		}

		private void LogicTickHandler()
		{
			int count = _mediators.Count;
			int last = 0;

			for (int i = 0; i < count; i++)
			{
				var m = _mediators[i];

				if(m == null){continue;}
				
				// When a null slot has been passed, the mediator moves down to the first free
				// index and its old slot is nulled. For example, [A, null, B] becomes [A, B, null]
				// within one tick.
				if(last != i)
				{
					_mediators[last] = m;
					_mediators[i] = null;
				}
				last++;
				
				m.Update(TimeManager.time, Time.deltaTime);
			}
		}

		protected void RemoveAll()
		{
			_mediators.Clear();
		}

		public override void Dispose()
		{
			LogicTick -= LogicTickHandler;

			RemoveAll();

			base.Dispose();
		}
	}
}
