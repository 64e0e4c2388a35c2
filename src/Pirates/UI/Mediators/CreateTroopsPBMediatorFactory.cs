/*
 * Builds one mediator per stat id of the troop info panel and keeps them in two tables, one for
 * progress-bar mediators and one for text-bar mediators. Initialize must run once, after this
 * factory's own _inject field is filled, because each mapping injects the mediator's dependencies
 * and then gives it its id. Callers then fetch a mediator by id and get null when the id is not
 * mapped.
 */
using System.Collections.Generic;
using Injection;
using UnityEngine.UI;

namespace Pirates.UI.Mediators
{
	public class CreateTroopsPBMediatorFactory
	{
		[Inject] private IInject _inject;

		private Dictionary<string, CreateTroopsPBBaseMediator> _prograssBarsCollection = new Dictionary<string, CreateTroopsPBBaseMediator>();
		private Dictionary<string, CreateTroopsTBBaseMediator> _textBarsCollection = new Dictionary<string, CreateTroopsTBBaseMediator>();

		public void Initialize()
		{
			// progress bars initialization
			MapProgressBar("unit_capacity", new InfoUnitCapacityPBMediator()); // Вместимость
			MapProgressBar("unit_damage", new InfoUnitDamagePBMediator()); // Урон
			MapProgressBar("unit_defense", new InfoUnitDefensePBMediator()); // Защита
			MapProgressBar("unit_health", new InfoUnitHelthPBMediator()); // Здоровье
			MapProgressBar("unit_speed_march", new InfoUnitSpeedMarchPBMediator()); // Поступь
			// text bars initialization
			MapTextBar("unit_atack_type", new InfoUnitAttackTypeTBMediator()); // Тип атаки
			MapTextBar("unit_defense_type", new InfoUnitDefenseTypeTBMediator()); // Тип защиты
			MapTextBar("unit_food", new InfoUnitFoodTBMediator()); // Напитки
			MapTextBar("unit_speed", new InfoUnitSpeedTBMediator()); // Скорость
		}

		private void MapProgressBar(string id, CreateTroopsPBBaseMediator mediator)
		{
			_inject.Inject(mediator);
			mediator.SetId(id);
			// Dictionary.Add throws on a repeated id, so calling Initialize a second time fails at
			// the first mapping.
			_prograssBarsCollection.Add(id, mediator);
		}

		private void MapTextBar(string id, CreateTroopsTBBaseMediator mediator)
		{
			_inject.Inject(mediator);
			mediator.SetId(id);
			_textBarsCollection.Add(id, mediator);
		}

		/// <summary>
		/// Scans every entry and compares keys with string equality. An unknown id returns null
		/// rather than throwing.
		/// </summary>
		public CreateTroopsPBBaseMediator GetProgressBarMediator(string id)
		{
			foreach (var barMediator in _prograssBarsCollection)
			{
				if (barMediator.Key == id)
				{
					return barMediator.Value;
				}
			}
			return null;
		}

		public CreateTroopsTBBaseMediator GetTextMediator(string id)
		{
			foreach (var barMediator in _textBarsCollection)
			{
				if (barMediator.Key == id)
				{
					return barMediator.Value;
				}
			}
			return null;
		}
	}
}
