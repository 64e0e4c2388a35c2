/*
 * Keeps a building id and its completion and cancel callbacks in static fields, then resolves the
 * check at once by calling the completion callback. Because the state is static, a second
 * CheckBuilder call replaces the callbacks stored by the first. AssistHandler asks the server to
 * finish the object in _buildObjectId, paying a price derived from the remaining build time, and
 * then completes.
 */
using Constants;
using Injection;
using Locations;
using Locations.Logics;
using Locations.Managers;
using Net;
using Pirates;
using Pirates.Extensions;
using Pirates.Managers;
using Pirates.Records;
using Pirates.Types;
using Pirates.Utilities;
using Pirates.View;
using System;
using Utilities;
using Common.Utilities;

namespace Pirates.Utilities
{
    public class BuilderUtilites
    {
        /// <summary>
        /// AssistHandler dereferences these injected statics without null checks, so they must be
        /// filled before it runs.
        /// </summary>
        [Inject]
        private static LocationModel _locationModel;
        [Inject]
        private static RequirementRecordMap RequirementRecordMap;
        [Inject]
        private static ServerRequestManager _serverRequestManager;

        private static Action _onComplete;
        private static Action _onCancel;
        private static int _buildObjectId;
        private static int _buildBuildingId;

        [Inject]
        private IWindowsManager _windowManager;

        public static void CheckBuilder(int buildingId, Action onComplete, Action onCancel = null)
        {
            _onComplete = onComplete;
            _onCancel = onCancel;
            _buildBuildingId = buildingId;
            OnComplete();
        }

        private static void OnCancelChecked()
        {
            if (_onCancel != null)
            {
                _onCancel();
            }

            Reset();
        }

        /// <summary>
        /// Clears the callbacks and _buildObjectId but keeps _buildBuildingId from the last
        /// CheckBuilder.
        /// </summary>
        private static void Reset()
        {
            _onCancel = null;
            _onComplete = null;
            _buildObjectId = 0;
        }

        /// <summary>
        /// Resets only when a completion callback exists; with none, a stored cancel callback also
        /// stays.
        /// </summary>
        private static void OnComplete()
        {
            if (_onComplete != null)
            {
                _onComplete();
                Reset();
            }
        }

        private static void ConfirmFreeHandler()
        {
           
        }

        private static void AssistHandler()
        {
            var building = _locationModel.Current.Managers.Get<LocationBuildingManager>().Get(_buildObjectId);
            var busyConditions = _locationModel.Current.Get<LocationBuilderLogic>().GetBusy(_buildObjectId);
            // Remaining time is cut to a whole number before pricing, e.g. 12.9 becomes 12.
            var alreadyBuildTime = (int) busyConditions.Time.RemainingTime;
            var timePrice = PriceConvertor.PriceTime(alreadyBuildTime);
           
            // Landscape and Trash buildings finish through the downgrade request; every other
            // building, and a missing one, uses the normal finish.
            if (building != null && building.IsType(BuildingType.Landscape, BuildingType.Trash))
            {
                _serverRequestManager.buildingDowngradeFinish(_buildObjectId, timePrice); 
            }
            else
            {
                _serverRequestManager.buildingFinish(_buildObjectId, timePrice); 
            }

            OnComplete();
        }
    }
}
