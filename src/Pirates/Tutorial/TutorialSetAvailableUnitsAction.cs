/*
 * Replaces the current location's troop state with a single unit entry for the tutorial. It
 * empties the garrison and each defence squad. It then resets the unit pool to just the given unit
 * and sets the available unit count to that unit alone. With no current location nothing changes.
 */
using Common.Data;
using Locations;
using UnityEngine;

namespace Pirates.Tutorial
{
	public sealed class TutorialSetAvailableUnitsAction : TutorialAction
	{
		[Injection.Inject]
		private LocationModel _locationModel;
		
		private readonly ItemLevelCount _unit;

		public TutorialSetAvailableUnitsAction(ItemLevelCount unit)
		{
			_unit = unit;
		}

		public override bool Do()
		{
			Location location = _locationModel.Current;
			if (null == location)
			{
				// Nothing to reset, so the step still finishes.
				return true;
			}
			
			// сбрасываем войска в локации
			var garrisonLogic = location.Logics.Get<Locations.Logics.LocationGarrisonLogic>();
			garrisonLogic.Parse(new global::Net.Summary.UnitGarrisonSummary[0]);

			// сбрасываем отрядов на обороне
			var list = new System.Collections.Generic.List<Locations.Logics.GarrisonComponent>(garrisonLogic.Collection);
			// Iterates a copy, so changes to garrisonLogic.Collection during Parce do not affect
			// the loop.
			foreach (var defenceSquad in list)
			{
				defenceSquad.Parce(new System.Collections.Generic.List<global::Net.Summary.UnitGarrisonSummary>());
			}

			// сильно упрощённый пул
			var poolLogic = location.Logics.Get<Locations.Logics.Train.LocationUnitPool>();
			// The pool is emptied before adding, so the given unit's id, level and count become
			// its only contents.
			poolLogic.Parce(new ItemLevelCount[0]);
			poolLogic.AddUnit(_unit.id, _unit.level, _unit.count);

			// доступные юниты
			var unitCountLogic = location.Get<Locations.Logics.LocationUnitCountLogic>();
			// Available units become exactly the given one, with an empty garrison list.
			unitCountLogic.Parce(new [] {_unit}, new global::Net.Summary.UnitGarrisonSummary[0]);
			
			return true;
		}
	}
}
