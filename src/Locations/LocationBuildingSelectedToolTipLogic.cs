/*
 * Shows small tooltip views over buildings. For Barrack, Academy and Infirmary buildings, a hint
 * goes on the highest-level building of that type whenever that type's condition function returns
 * non-empty text. Selecting a building removes its type's hints and, for a single selection of a
 * built building, shows one empty-text tooltip on it instead; unselecting restores the condition
 * hint. Changes in training, wounded or killed units, research and building type re-check the
 * matching condition, and a type change rebuilds every view. Views come from the pool factory, are
 * injected and parented to the location canvas, and are tracked in `_views` until they are
 * disposed and returned to the factory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Injection;
using Locations.Logics;
using Locations.Logics.Train;
using Locations.Managers;
using Pirates.Managers;
using Pirates.Types;
using Pirates.UI;

namespace Locations
{
	public class LocationBuildingSelectedToolTipLogic : LocationLogic
	{
		[Inject] private LocationSelectManager _selectManager;
		[Inject] private LocationPoolFactory _factory;
		[Inject] private IInject _inject;
		[Inject] private LocationBuildingManager _locationBuildingManager;
		[Inject] private LocationUnitTrainLogic _locationUnitTrainLogic;
		[Inject] private LocationWoundedUnitManager _locationWoundedUnitManager;
		[Inject] private LocationKilledUnitManager _locationKilledUnitManager;
		[Inject] private ResearchCardLogic _researchCardLogic;
		[Inject] private LocationChangeBuildingTypeLogic _changeBuildingTypeLogic;

		private readonly List<LocationBuildingToolTipView> _views;
		/// <summary>
		/// Maps a building type to the function that produces its hint text, where null or empty
		/// means no hint. Its keys are also the set of types that get hints when everything is
		/// rebuilt.
		/// </summary>
		private readonly Dictionary<BuildingType, Func<string>> _tooltipConditionsMap;

		public LocationBuildingSelectedToolTipLogic()
		{
			_views = new List<LocationBuildingToolTipView>();
			_tooltipConditionsMap = new Dictionary<BuildingType, Func<string>>();
		}

		protected override void Initialize()
		{
			base.Initialize();

			// Only these three types ever get automatic condition hints; other types get a tooltip
			// only through selection.
			_tooltipConditionsMap.Add(BuildingType.Barrack, GetAvailableBarrackTooltip);
			_tooltipConditionsMap.Add(BuildingType.Academy, GetAvailableAcademyTooltip);
			_tooltipConditionsMap.Add(BuildingType.Infirmary, GetAvailableInfirmaryTooltip);

			_selectManager.SELECT += SelectManagerOnSelect;
			_selectManager.UNSELECT += SelectManagerOnUnselect;

			// The handler unsubscribes itself, so only the first load builds the hints this way.
			Location.Loaded += LocationOnLoaded;
			_locationUnitTrainLogic.CHANGE += LocationUnitTrainLogicOnChange;
			_locationWoundedUnitManager.CHANGE += LocationWoundedUnitManagerOnChange;
			_locationKilledUnitManager.CHANGE += LocationKilledUnitManagerOnChange;
			_researchCardLogic.ADD += ResearchCardLogicChange;
			_researchCardLogic.CANCEL += ResearchCardLogicChange; 
			_researchCardLogic.COMPLETE += ResearchCardLogicChange;
			_researchCardLogic.PAUSE += ResearchCardLogicChange;
			_changeBuildingTypeLogic.CHANGE += ChangeBuildingTypeLogicOnChange;
		}

		public override void Dispose()
		{
			// Unsubscribed here as well, because the one-shot handler may never have run.
			Location.Loaded -= LocationOnLoaded;
			_tooltipConditionsMap.Clear();
			HideAllHints();
			_selectManager.SELECT -= SelectManagerOnSelect;
			_selectManager.UNSELECT -= SelectManagerOnUnselect;
			_locationUnitTrainLogic.CHANGE -= LocationUnitTrainLogicOnChange;
			_locationWoundedUnitManager.CHANGE -= LocationWoundedUnitManagerOnChange;
			_locationKilledUnitManager.CHANGE -= LocationKilledUnitManagerOnChange;
			_researchCardLogic.ADD -= ResearchCardLogicChange;
			_researchCardLogic.CANCEL -= ResearchCardLogicChange;
			_researchCardLogic.COMPLETE -= ResearchCardLogicChange;
			_researchCardLogic.PAUSE -= ResearchCardLogicChange;
			_changeBuildingTypeLogic.CHANGE -= ChangeBuildingTypeLogicOnChange;
			base.Dispose();
		}

		private void ChangeBuildingTypeLogicOnChange(int objectId)
		{
			// The selected tooltip's object id is captured before the rebuild, because the rebuild
			// disposes every view, including the selected one; -1 means nothing was selected.
			var selectedTooltip = _views.FirstOrDefault(temp => temp.IsSelected);
			int id = null != selectedTooltip ? selectedTooltip.ObjectId : -1;
			LocationOnLoaded(null);
			if (id > -1)
			{
				// Passing a null collection counts as a single selection, so the selected building
				// gets its tooltip back if its level is above 0.
				SelectManagerOnSelect(_locationBuildingManager.Get(id), null, null);
			}
			
		}

		#region Tips

		private void HideAllHints()
		{
			// Each view is disposed and handed back to the pool. The list is cleared only after
			// the loop, because removing items inside a foreach would throw.
			foreach (var view in _views)
			{
				view.Dispose();
				_factory.Dispose(view);
			}
			_views.Clear();
		}

		private void LocationOnLoaded(Location location)
		{
			Location.Loaded -= LocationOnLoaded;
			HideAllHints();

			foreach (BuildingType type in _tooltipConditionsMap.Keys)
			{
				AddBuildingTooltip(type);
			}
		}

		private void SelectManagerOnUnselect(LocationBuilding target, LocationBuilding[] collection, Location location)
		{
			// The type is read with `as`, so a Type that is not a BuildingType gives null.
			BuildingType type = target.Type as BuildingType;

			RemoveBuildingTooltip(type);

			// AddBuildingTooltip may still add nothing if the condition text is currently empty.
			if (_tooltipConditionsMap.ContainsKey(type))
			{
				AddBuildingTooltip(type);
			}
		}

		private void SelectManagerOnSelect(LocationBuilding target, LocationBuilding[] collection, Location location)
		{
			BuildingType type = target.Type as BuildingType;

			// Clears every view of this type, condition hints included, so the selected building's
			// tooltip stands alone.
			RemoveBuildingTooltip(type);
			
			// A multi-selection (two or more buildings) shows no tooltip, and neither does a
			// level-0 building.
			if (null == collection || collection.Length <= 1)
			{
				if (target.Level > 0)
				{
					AddTooltip(target, string.Empty);
				}
			}
		}

		private string GetAvailableBarrackTooltip()
		{
			// Returns the hint only while the training logic reports no remaining time (0 or
			// less).
			return _locationUnitTrainLogic.RemainingTime <= 0f ? "create" : string.Empty;
		}

		private string GetAvailableAcademyTooltip()
		{
			return _researchCardLogic.HasResearch ? string.Empty : UIText.Research;
		}

		private string GetAvailableInfirmaryTooltip()
		{
			// Wounded units take precedence over killed ones. For example, with 2 wounded and 3
			// killed, this returns "heal".
			if (_locationWoundedUnitManager.Collection.Count > 0)
			{
				return "heal";
			}
			
			if (_locationKilledUnitManager.Collection.Count > 0)
			{
				return "resurrect";
			}
			
			return string.Empty;
		}

		/// <summary>
		/// Re-checks one type after its source changed. Empty text removes all views of that type,
		/// selection view included; non-empty text adds a hint only if no view of that type exists,
		/// so an existing view keeps its earlier text.
		/// </summary>
		private void BuildingConditionChanged(BuildingType type)
		{
			string tooltip = _tooltipConditionsMap[type].Invoke();
			if (string.IsNullOrEmpty(tooltip))
			{
				RemoveBuildingTooltip(type);
			}
			else if (!_views.Exists(temp => temp.BuildingType == type))
			{
				AddBuildingTooltip(type);
			}
		}

		private void RemoveBuildingTooltip(BuildingType type)
		{
			// Iterates backwards so RemoveAt does not shift indices that are still to be visited.
			for (int i = _views.Count - 1; i >= 0; i--)
			{
				if (_views[i].BuildingType == type)
				{
					_views[i].Dispose();
					_factory.Dispose(_views[i]);
					_views.RemoveAt(i);
				}
			}
		}

		private void AddBuildingTooltip(BuildingType type)
		{
			// Picks the building with the highest level. OrderByDescending is stable, so on a tie
			// the first one returned by GetByType wins.
			LocationBuilding building = _locationBuildingManager.GetByType(type).OrderByDescending(temp => temp.Level).FirstOrDefault();

			if (null == building)
			{
				return;
			}

			string tooltip = _tooltipConditionsMap[type].Invoke();
			if (string.IsNullOrEmpty(tooltip))
			{
				return;
			}

			AddTooltip(building, tooltip);
		}

		private void LocationKilledUnitManagerOnChange()
		{
			BuildingConditionChanged(BuildingType.Infirmary);
		}

		private void LocationWoundedUnitManagerOnChange()
		{
			BuildingConditionChanged(BuildingType.Infirmary);
		}

		private void LocationUnitTrainLogicOnChange()
		{
			BuildingConditionChanged(BuildingType.Barrack);
		}

		private void ResearchCardLogicChange(int id)
		{
			// The research id is ignored; any research event re-checks the Academy.
			BuildingConditionChanged(BuildingType.Academy);
		}

		private void AddTooltip(LocationBuilding building, string tooltip)
		{
			LocationBuildingToolTipView view = _factory.Instantiate<LocationBuildingToolTipView>();
			// Dependencies are injected before SetContent, which may rely on them.
			_inject.Inject(view);
			Location.Canvas.gameObject.AddChild(view.gameObject, false);
			// The view is attached to the canvas and its transform is reset, so it starts from a
			// neutral position before SetContent places it.
			view.gameObject.ResetTransform();
			view.SetContent(building, tooltip);
			_views.Add(view);
		}

		#endregion //Tooltip
	}
}
