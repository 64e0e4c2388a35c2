/*
 * Backs the view that offers to change a building's type. Mediate binds the view and subscribes to
 * its CHANGE event, and Unmediate undoes both. SetData must be called after Mediate, because it
 * returns early without a view. It decides whether the container is visible, whether the button is
 * enabled and which title key to show. It also caches two flags that OnChangeTypeClick later reads
 * to choose between an error notice and opening the change-type window.
 */
using System.Linq;
using Injection;
using Locations;
using Locations.Components;
using Locations.Logics;
using Locations.Logics.Train;
using Locations.Managers;
using Pirates.Managers;
using Pirates.Records;
using Pirates.Types;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;
using UnityEngine;

namespace Pirates.UI.Mediators
{
    public class InfoUpgradeChangeTypeContainerMediator
    {
        [Inject]
        private LocalizationManager _localizationManager;
        [Inject]
        private IWindowsManager _windowsManager;
        [Inject]
        private BuildingRecordMap _buildingRecordMap;
        [Inject]
        private INotificationManager _notificationManager;

        private InfoUpgradeChangeTypeContainerView _view;
        private LocationBuilding _currentBuilding;
        private bool _buildingHasProcess;
        private bool _isLastBuildingInChangeTypeGroup;
        
        public void Mediate(InfoUpgradeChangeTypeContainerView view)
        {
            // A null view leaves _view unset, so every later SetData call returns immediately.
            if (view == null)
                return;
            
            _view = view;
            _view.Initialize();
            _view.CHANGE += OnChangeTypeClick;
        }

        public void Unmediate()
        {
            // Requires an earlier Mediate with a non-null view, since _view is dereferenced here.
            _view.CHANGE -= OnChangeTypeClick;
            _view = null;
        }
        
        public void SetData(LocationBuilding currentBuilding)
        {
            if (_view == null)
                return;

            // The building is stored before the null check, so null clears it while the view and
            // both flags keep their previous values.
            _currentBuilding = currentBuilding;
            if (currentBuilding == null)
                return;

            // Reset on every call, because only the Barrack and Infirmary branches below set it
            // again.
            _buildingHasProcess = false;
            
            var locationBuildingManager = 
                currentBuilding.Location.Managers.Get<LocationBuildingManager>();

            // Counts the records that share this building's baseId. For example, three records
            // with the same baseId give 3 > 1, so the container shows unless the building is
            // currently in the upgrade logic or the type-change logic.
            var buildings = 
                _buildingRecordMap.Collection.Count(x => x.baseId == currentBuilding.BuildingInfo.baseId);
            if (buildings > 1 && 
                !currentBuilding.Location.Logics.Get<LocationUpgradeLogic>().Contains(currentBuilding.ObjectId) &&
                !currentBuilding.Location.Logics.Get<LocationChangeBuildingTypeLogic>().Contains(currentBuilding.ObjectId))
            {
                _view.Show();
            }
            else
            {
                _view.Hide();
            }
            
            string title = "bldng_ch_type_text";

            // True only for buildings whose BuildingId is 14 or 12 when the location holds at most
            // one building with that id. For example, a single building with id 12 gives a count
            // of 1, so it counts as last.
            _isLastBuildingInChangeTypeGroup = 
                (currentBuilding.BuildingId == 14 && 
                 locationBuildingManager.GetCountByBuildingId(currentBuilding.BuildingId) <= 1)
                || 
                (currentBuilding.BuildingId == 12 && 
                 locationBuildingManager.GetCountByBuildingId(currentBuilding.BuildingId) <= 1);
            
            // The remaining time comes from location-wide logic, not from this building, so any
            // running training or treatment in the location marks it busy.
            if (currentBuilding.Type == BuildingType.Barrack)
            {
                IRemainingTime train = currentBuilding.Location.Logics.Get<LocationUnitTrainLogic>();
                if (train.RemainingTime > 0)
                {
                    _buildingHasProcess = true;
                }
            }
            else if (currentBuilding.Type == BuildingType.Infirmary)
            {
                IRemainingTime treatment = currentBuilding.Location.Logics.Get<LocationUnitTreatmentLogic>();
                if (treatment.RemainingTime > 0)
                {
                    _buildingHasProcess = true;
                }
            }
            
            // The button is enabled only when the building is neither busy nor the last of its
            // group.
            _view.ChangeButtonActive(!_buildingHasProcess && !_isLastBuildingInChangeTypeGroup);

            // Only Barrack and Infirmary replace the title. Other types keep the default key even
            // when a flag is set.
            if (_buildingHasProcess || _isLastBuildingInChangeTypeGroup)
            {
                if (currentBuilding.Type == BuildingType.Barrack)
                {
                    title = "tavern_change_help";
                }
                else if (currentBuilding.Type == BuildingType.Infirmary)
                {
                    title = "healer_change_help";
                }
            }
            
            _view.SetButtonText(_localizationManager.Get("bldng_ch_type_button"));
            _view.SetTitleText(_localizationManager.Get(title));
        }

        /// <summary>
        /// Uses the flags from the latest SetData. The busy error is checked before the
        /// last-building error.
        /// </summary>
        private void OnChangeTypeClick()
        {
            if (_buildingHasProcess)
            {
                _notificationManager.NotifyError(_localizationManager.Get("err_change_type_busy_bldng"));
                return;
            }
            
            if (_isLastBuildingInChangeTypeGroup)
            {
                _notificationManager.NotifyError(_localizationManager.Get("err_change_type_last_bldng"));
                return;
            }

            _windowsManager.Open(WindowId.CHANGE_TYPE,
                new ChangeBuildingTypeData(_currentBuilding, -1));
        }
    }
}
