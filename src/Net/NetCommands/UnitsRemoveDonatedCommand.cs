/*
 * Removes donated units from the army camps of the current location in two layers. First the camp
 * model is updated through IArmyCamp.Remove. Then the unit objects are taken from the camp
 * building's ArmyCampUnitComponent. Each removed unit goes to the boat logic on the player's own
 * location and is deleted from the unit manager elsewhere. Nothing happens when the location is
 * not initialized or has no ArmyCampLogic.
 */
using System.Collections.Generic;
using Common.Data;
using Locations;
using Locations.Components;
using Locations.Logics;
using Locations.Managers;
using Net;
using UnityEngine;

namespace Net.NetCommands
{
	public class UnitsRemoveDonatedSummary
	{
		/// <summary>
		/// Each entry names a camp by objectId, a unit type by id and an amount by count.
		/// </summary>
		public ObjectUnitLevelQuantity[] units;
	}

	public class UnitsRemoveDonatedCommand : INetCommand, INetCommand<UnitsRemoveDonatedSummary>
	{
		[Injection.Inject]
		private LocationModel _locationModel;

		public UnitsRemoveDonatedCommand()
		{
		}

		public void Execute(UnitsRemoveDonatedSummary data)
		{
			Location current = this._locationModel.Current;

			if (current.Initialized)
			{
				ArmyCampLogic armyCampLogic = current.Logics.Get<ArmyCampLogic>();
				LocationBoatLogic boatLogic = current.Logics.Get<LocationBoatLogic>();
				LocationBuildingManager buildingManager = current.Managers.Get<LocationBuildingManager>();
				LocationUnitManager unitManager = current.Managers.Get<LocationUnitManager>();


				if (armyCampLogic != null)
				{
					foreach (ObjectUnitLevelQuantity army in data.units)
					{
						IArmyCamp camp = armyCampLogic.GetById(army.objectId);

						// An entry whose objectId matches no camp is skipped entirely.
						if (camp != null) {
							camp.Remove(army.id, army.count);

							LocationBuilding building = buildingManager.Get(army.objectId);

							// Unity's truth test is false for null or destroyed objects. A missing
							// building or component skips only the unit-object removal, because
							// the camp model was already updated above.
							if (building)
							{
								ArmyCampUnitComponent armyCampUnit = building.GetComponent<ArmyCampUnitComponent>();

								if (armyCampUnit)
								{
									// One unit object is taken per counted unit, so a count of 3
									// calls Remove three times. A null result skips only that one
									// step.
									for(int i = 0; i < army.count; i++)
									{
										LocationUnit unit = armyCampUnit.Remove(army.id);

										if (unit)
										{
											if (current.IsSelf)
											{
												boatLogic.OnUnitsRemoveDonated(unit);
											}
											else
											{
												unitManager.Remove(unit.Id);
											}
										}
									}
								}
							}
						}	
					}
				}
			}
		}
	}
}
