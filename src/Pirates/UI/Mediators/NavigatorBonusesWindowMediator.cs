/*
 * Builds the navigator bonus window's model when the window opens, and closes the window at once
 * unless the current location is the player's own. Eleven bonus rows get odd levels from GetLevel,
 * a "level - next" range text and localized info. The rows are then split by the Marquee
 * building's level into reached and not-yet-reached lists, and the filled model is handed to the
 * view.
 */
using System.Linq;
using Locations;
using Locations.Managers;
using Pirates.Managers;
using Pirates.UI.Models;
using Pirates.UI.Views;
using Pirates.Types;

namespace Pirates.UI.Mediators
{
    public sealed class NavigatorBonusesWindowMediator :
        LocalizedWindowMediator<NavigatorBonusesWindowView>
    {
        private const string kRangeFormat = "{0} - {1}";
        private const string kBonusKLocalizationFormat = "bns_for_upgrd_{0}";

        [Injection.Inject]
        private LocationModel _locationModel;

        private NavigatorBonusesWindowModel _model;

        public override void ShowStart()
        {
            base.ShowStart();
            var location = _locationModel.Current;
            if (null == location || !location.IsSelf)
            {
                Close(false);
                return;
            }
            _model = new NavigatorBonusesWindowModel();
            // Index 0..10 gives levels 1, 3, …, 21 and info keys "bns_for_upgrd_1" to
            // "bns_for_upgrd_11"; index 2, for example, gives level 5, range "5 - 6" and key
            // "bns_for_upgrd_3".
            for (int index = 0; index < 11; ++index)
            {
                _model.AllLevels.Add(new NavigatorBonusModel()
                {
                    Level = GetLevel(index),
                    LevelRange = string.Format(
                        kRangeFormat,
                        GetLevel(index),
                        GetLevel(index) + 1),
                    Info = _localizationManager.Get(string.Format(kBonusKLocalizationFormat, index + 1)),
                });
            }
            // The last row has no upper bound, so its range becomes the bare level, GetLevel(10) =
            // "21".
            _model.AllLevels[_model.AllLevels.Count - 1].LevelRange = GetLevel(_model.AllLevels.Count - 1).ToString();
            var navigatorBuildingManager = location.Managers.Get<LocationBuildingManager>();
            var navigatorBuilding = navigatorBuildingManager
                .GetByType(BuildingType.Marquee)[0];
            // Rows at or below the building level go to the selected list and the rest to the
            // other, so each row lands in exactly one; with building level 4, levels 1 and 3 are
            // selected and 5 to 21 are not.
            _model.ContentSelectedLevels.AddRange(_model.AllLevels.Where((temp)=>
            {
                return temp.Level <= navigatorBuilding.Level;
            }));
            _model.ContentAllLevels.AddRange(_model.AllLevels.Where((temp) =>
            {
                return temp.Level > navigatorBuilding.Level;
            }));
            Target.Model = _model;
        }

        private int GetLevel(int index)
        {
            return (index * 2 + 1);
        }
    }
}
