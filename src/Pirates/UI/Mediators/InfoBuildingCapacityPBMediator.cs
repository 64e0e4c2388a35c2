/*
 * Progress-bar mediator for storage capacity. Besides filling the bar with the ratio of level-1 to
 * max-level capacity, it swaps the bar icon for one chosen by the building's resource id. The icon
 * step runs before the level checks, so the icon still changes when level data is missing.
 */
using Pirates;
using System.Collections.Generic;
using Pirates.Records;
using Pirates.Mediators;
using Utilities;
using Pirates.UI.Mediators;
using Injection;

namespace Pirates.UI.Mediators
{
	public class InfoBuildingCapacityPBMediator : InfoBuildingProgressBarBaseMediator
	{
		/// <summary>
		/// Maps a resource id to a sprite name. For example, resourceId 2 loads
		/// building_capacity_food and resourceId 6 loads building_capacity_gold.
		/// </summary>
		private Dictionary<int, string> _iconCollection = new Dictionary<int, string>();
		
		[Inject]
		private ISpriteManager _spriteManager;

		public InfoBuildingCapacityPBMediator()
		{
			this._iconCollection.Add(2, "building_capacity_food");
			this._iconCollection.Add(6, "building_capacity_gold");
			this._iconCollection.Add(4, "building_capacity_iron");
			this._iconCollection.Add(5, "building_capacity_stone");
			this._iconCollection.Add(3, "building_capacity_wood");
		}

		public override void SetBuilding (BuildingRecord buildingRecord)
		{
			if (buildingRecord == null) {
				return;
			}
			// Only a positive resource id changes the icon. A null sprite keeps the icon that
			// Mediate set from the bar's id.
			if (buildingRecord.resourceId > 0) {
				var icon = _spriteManager.GetSprite (_iconCollection.GetValue (buildingRecord.resourceId));
				if (icon != null) {
					_view.SetProgressBarIcon (icon);
				}
			}
			var settings = buildingRecord.GetLevel(1);
			var maxLevelSettings = buildingRecord.GetLevel(buildingRecord.MaxLevel);
			if(settings == null || maxLevelSettings == null) return;
			
			// Same ratio as the other capacity bars: 50 at level 1 over 200 at max gives 0.25.
			float progress =  (float) settings.capacity / maxLevelSettings.capacity;
			_view.SetProgressBarValue(progress);
			_view.SetFirstText(settings.capacity.ToString());
			_view.SetSeparatorChar(string.Empty);
			_view.SetSecondText(string.Empty);
			_view.SetSecondProgressBarValue(0F);
		}
	}
}
