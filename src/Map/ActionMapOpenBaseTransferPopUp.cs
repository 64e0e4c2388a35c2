/*
 * Shows the base-transfer popup for a transfer offer when three conditions hold. The offer's id
 * must differ from the one stored under "transferInfo", time must remain, and the user's Bastion
 * must be at level 20 or lower. If the user location is not loaded yet, Do returns false and waits
 * for SelectLocation, whose handler runs the same check and calls Complete. Dispose removes that
 * handler.
 */
using System.Linq;
using Injection;
using Locations;
using Locations.Managers;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Types;
using Pirates.UI.WindowsData;
using UnityEngine;

namespace Map
{
    public sealed class ActionMapOpenBaseTransferPopUp : ActionBase
    {
        /// <summary>
        /// Inclusive bound: a Bastion at level 20 still gets the popup, while level 21 does not.
        /// </summary>
        const int kMaxTransferBaseLevel = 20;

        [Inject] private IWindowsManager _windowsManager;
        [Inject] private LocationModel _locationModel;
        [Inject] private StorageDataManager _storageDataManager;
        
        readonly TransferInfo _data;

        public ActionMapOpenBaseTransferPopUp(TransferInfo data)
        {
            _data = data;
        }
        
        public override void Dispose()
        {
            base.Dispose();
            _locationModel.SelectLocation -= LocationModelOnSelectLocation;
        }
        
        public override bool Do()
        {
            // Only a stored id equal to this offer's id suppresses the popup; a stored id from
            // another offer does not block it.
            if (_storageDataManager.Has("transferInfo") &&
                _storageDataManager.Get<int>("transferInfo") == _data.id)
            {
                return true;
            }
            
            if (_data.remainingTime <= 0)
            {
                return true;
            }

            if (null == _locationModel.User)
            {
                // Returning false defers completion, and the SelectLocation handler later finishes
                // the action through CheckOnValidBaseLevel.
                _locationModel.SelectLocation += LocationModelOnSelectLocation;
                return false;
            }
            
            CheckOnValidBaseLevel();
            return true;
        }

        private void LocationModelOnSelectLocation(Location location)
        {
            CheckOnValidBaseLevel();
        }

        private void CheckOnValidBaseLevel()
        {
            // Only the first Bastion found is checked. With no Bastion the popup is skipped, but
            // the action still completes.
            LocationBuilding bastion = _locationModel.User.Managers.Get<LocationBuildingManager>()
                .GetByType(BuildingType.Bastion)
                .FirstOrDefault();
            
            if (null != bastion && bastion.Level <= kMaxTransferBaseLevel)
            {
                _windowsManager.Open(WindowId.BASE_TRANSFER, new BaseTransferPopupWindowData(_data.id, _data.name));
            }
        
            // Complete runs whether or not the popup opened, so the action finishes after every
            // check.
            Complete();
        }
    }
}
