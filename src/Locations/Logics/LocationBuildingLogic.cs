/*
 * Sends cancel and finish requests for a building's work to a control chosen by building type.
 * Landscape and Trash buildings use ObstacleControl, and every other type uses the shared
 * UpgradeControl. The controls are created once in Initialize and are injected again on each
 * lookup before being returned.
 */
using System.Collections.Generic;
using Injection;
using Locations.Managers;
using Pirates.Types;

namespace Locations.Logics
{
	public class LocationBuildingLogic : LocationLogic
	{
		[Inject]
		private IInjector _injector;
		
		[Inject]
		private LocationBuildingManager _buildingManager;

		private IBuildingControl _defaultControl;

		private Dictionary<ParentType, IBuildingControl> _buildingControls;

		public LocationBuildingLogic()
		{

		}

		protected override void Initialize()
		{
			_defaultControl = new UpgradeControl();
			
			_buildingControls = new Dictionary<ParentType, IBuildingControl>
			{
				{BuildingType.Landscape, new ObstacleControl()},
				{BuildingType.Trash, new ObstacleControl()},
			};
		}

		public override void Dispose()
		{
			_buildingControls.Clear();
			
			base.Dispose();
		}

		public void Cancel(int objectId)
		{
			// objectId must belong to a building the manager knows; otherwise GetControl returns
			// null.
			IBuildingControl control = GetControl(objectId);
			control.Cancel(objectId);
		}

		public void Finish(int objectId)
		{
			IBuildingControl control = GetControl(objectId);
			control.Finish(objectId);
		}

		private IBuildingControl GetControl(int objectId)
		{
			LocationBuilding building = _buildingManager.Get(objectId);

			if (building != null)
			{
				IBuildingControl control;
				// A miss leaves control null, which then selects the default upgrade control.
				_buildingControls.TryGetValue(building.Type, out control);

				if (control == null)
				{
					control = _defaultControl;
				}

				if (control != null)
				{
					// Injection runs on every lookup, so the shared control has its dependencies
					// before each call.
					_injector.Inject(control);
					return control;
				}
			}
			return null;
		}
	}
}
