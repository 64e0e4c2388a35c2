/*
 * Maps the building record's targetsType code to a localization key and shows the translated
 * label.
 */
using System.Collections.Generic;
using Locations;

namespace Pirates.UI.Mediators
{
	public class BuildingTargetsTBMediator : InfoUpgardeTextMediatorBase
	{
		/// <summary>
		/// Codes 0, 1, 2 and 3 map to the Any, Ground, Air and All keys.
		/// </summary>
		private Dictionary<int, string> _targetKey;

		public BuildingTargetsTBMediator()
		{
			_targetKey = new Dictionary<int, string>();
			_targetKey.Add(0, UIText.Any);
			_targetKey.Add(1, UIText.Ground);
			_targetKey.Add(2, UIText.Air);
			_targetKey.Add(3, UIText.All);
		}

		public override void SetBuilding(LocationBuilding currentBuilding)
		{
			if (currentBuilding == null)
			{
				return;
			}
			var record = currentBuilding.BuildingInfo;
			if (record == null)
			{
				return;
			}
			
			string label;
			// For a code outside 0 to 3, TryGetValue leaves label null, and that null goes to the
			// localization lookup.
			_targetKey.TryGetValue(record.targetsType, out label);
			_view.SetParameterText(_localizationManager.Get(label));
		}
	}
}
