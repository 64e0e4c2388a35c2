using Bank;
using Constants;
using Data;
using Economy.PriceLogics;
using Facebook.MiniJSON;
using Injection;
using Lib;
using Locations;
using Locations.Buildings;
using Locations.Constructions;
using Locations.Constructions.Base;
using Locations.Constructions.Landscapes;
using Locations.Constructions.Ships;
using Locations.Constructions.Trash;
using Locations.Logics;
using Locations.Managers;
using Net;
using Nodes;
using Nodes.Localization.Utilities;
using P31RestKit.Formatters;
using P31RestKit.Mappings;
using P31RestKit.Network;
using Pirates;
using Pirates.Animations;
using Pirates.Battle;
using Pirates.Battle.Sequences.Base;
using Pirates.Cloud.Caching.Builders;
using Pirates.Constructions;
using Pirates.Constructions.Logic;
using Pirates.Converters;
using Pirates.Creators;
using Pirates.DataMaps;
using Pirates.Docks;
using Pirates.Docks.DataModel;
using Pirates.Docks.Managers;
using Pirates.Economy;
using Pirates.Events.Managers;
using Pirates.Extensions;
using Pirates.Food;
using Pirates.Holidays;
using Pirates.Holidays.Elkha;
using Pirates.Holidays.Events.NewYear;
using Pirates.Holidays.Events.NewYear.Lootboxes;
using Pirates.Holidays.Events.Sixteen;
using Pirates.Journeys;
using Pirates.Journeys.Managers;
using Pirates.LandingZone;
using Pirates.LandingZone.Managers;
using Pirates.Localization;
using Pirates.Localization.Utilities;
using Pirates.Locations;
using Pirates.Locations.BuildingFinders;
using Pirates.Locations.BuildMode;
using Pirates.Locations.Finders;
using Pirates.Locations.Informers;
using Pirates.Logics;
using Pirates.Lootboxes.SpecialLootboxes.Utilities;
using Pirates.Managers;
using Pirates.Map;
using Pirates.Map.BossShip;
using Pirates.NewShips;
using Pirates.NewShips.Logics;
using Pirates.NewShips.Managers;
using Pirates.NewShips.Views.Base;
using Pirates.Players;
using Pirates.Players.Managers;
using Pirates.Players.NamingLogic;
using Pirates.Popups.Buyers;
using Pirates.PropertyHandling;
using Pirates.PropertyHandling.Collection;
using Pirates.PropertyHandling.Data;
using Pirates.PropertyHandling.Ids;
using Pirates.PropertyHandling.XmlDom;
using Pirates.Records;
using Pirates.Renderers;
using Pirates.Sails;
using Pirates.Ships.Creators.Rendering;
using Pirates.Ships.Rendering.Presets;
using Pirates.Types;
using Pirates.Types.QuestLine;
using Pirates.Utilities;
using Pirates.Utilities.Base;
using Pirates.View;
using System;
using Utilities;
using Utilities.Extensions;
using Common.Utilities;
using DateTimeExtensions = Pirates.Extensions.DateTimeExtensions;
using File = Lib.File;

namespace Pirates.Utilities
{
    /// <summary>
    /// Holds one pending build check in static fields. A new CheckBuilder call replaces the
    /// callbacks of any earlier one.
    /// </summary>
    public class BuilderUtilites
    {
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

        /// <summary>
        /// Stores the callbacks and building id, then completes at once. onCancel is kept only
        /// until the next Reset.
        /// </summary>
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
        /// Clears the callbacks and the object id. _buildBuildingId keeps its value.
        /// </summary>
        private static void Reset()
        {
            _onCancel = null;
            _onComplete = null;
            _buildObjectId = 0;
        }

        /// <summary>
        /// Reset runs only when a completion callback exists, so with a null onComplete the stored
        /// onCancel stays set.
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

        /// <summary>
        /// Finishes the build of _buildObjectId, priced from its remaining build time.
        /// </summary>
        private static void AssistHandler()
        {
            var building = _locationModel.Current.Managers.Get<LocationBuildingManager>().Get(_buildObjectId);
            var busyConditions = _locationModel.Current.Get<LocationBuilderLogic>().GetBusy(_buildObjectId);
            // The cast truncates the remaining time to whole units before pricing.
            var alreadyBuildTime = (int) busyConditions.Time.RemainingTime;
            var timePrice = PriceConvertor.PriceTime(alreadyBuildTime);
           
            // Landscape and trash objects are finished through the downgrade request. All other
            // objects use the normal finish request.
            if (building != null && building.IsType(BuildingType.Landscape, BuildingType.Trash))
            {
                _serverRequestManager.buildingDowngradeFinish(_buildObjectId, timePrice); 
            }
            else
            {
                _serverRequestManager.buildingFinish(_buildObjectId, timePrice); 
            }

            // The completion callback runs after the request is sent, then the state is reset.
            OnComplete();
        }
    }
}
