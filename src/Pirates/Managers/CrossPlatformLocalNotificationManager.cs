/*
 * Keeps one scheduled local notification for each of four groups: building timers, unit timers,
 * crafting and research. Each is set for the shortest pending timer of its group. Setup waits
 * until the location is initialized, then runs only for the player's own location: it checks all
 * groups once and subscribes to the change events. Every Check method cancels its group's earlier
 * notification, rebuilds the candidate in the shared _sendTime and _sendNotification fields, and
 * sends it only when some timer is above zero. Change events and settings changes recheck the
 * affected group, or all of them.
 */
using System.Collections.Generic;
using Injection;
using Locations;
using Locations.Logics;
using Locations.Logics.Train;
using Locations.Managers;
using Pirates.Managers;
using Pirates.Types;
using UnityEngine;

namespace Pirates.Managers
{
    public class CrossPlatformLocalNotificationManager : LocationManager
    {
        [Inject]
        private CrossPlatformLocalNotification _localNotification;

        [Inject]
        private LocationUpgradeLogic _upgradeLogic;

        [Inject]
        private LocationChangeBuildingTypeLogic _changeTypeLogic;

        [Inject]
        private LocationUnitTrainLogic _unitTrainLogic;

        [Inject]
        private LocationUnitTreatmentLogic _unitTreatmentLogic;

        [Inject]
        private CraftLogic _craftLogic;

        [Inject]
        private ResearchCardLogic _researchCardLogic;

        [Inject]
        private LocalNotificationSettingsManager _notificationSettings;

        /// <summary>
        /// The notification handed back by the last send for each group, kept so the next check can
        /// cancel it by Id. It is null while nothing is scheduled for that group.
        /// </summary>
        private LocalNotificationProperties _currentBuildingsNotification;

        private LocalNotificationProperties _currentUnitsNotification;

        private LocalNotificationProperties _currentCraftNotification;

        private LocalNotificationProperties _currentReseachCardNotification;

        private KeyValuePair<LocalNotificationProperties, float> _calculateKeyPare;

        /// <summary>
        /// Scratch values shared by all Check methods. Each method resets them before use, so
        /// nothing carries over between calls.
        /// </summary>
        private float _sendTime;

        private LocalNotificationProperties _sendNotification;

        protected override void Initialize()
        {
            base.Initialize();
            // If loading already finished, setup runs now; otherwise it waits for Loaded.
            if (Location.Initialized)
            {
                OnLocationInitialized(Location);
            }
            else
            {
                Location.Loaded += OnLocationInitialized;
            }
        }

        private void OnLocationInitialized(Location location)
        {
            // Unsubscribes at once, so later Loaded events do not repeat the setup.
            Location.Loaded -= OnLocationInitialized;
            // Other players' locations get neither notifications nor listeners.
            if (location.IsSelf)
            {
                CheckNotifications();
                AddListeners();
            }
        }

        private void AddListeners()
        {
            _notificationSettings.ON_GROUP_CHANGE += OnNotificationGroupChange;
            _upgradeLogic.CHANGE += OnUpgardeLogicchange;
            _changeTypeLogic.CHANGE += OnChangeBuildingTypeLogicChange;
            _unitTrainLogic.CHANGE += OnUnitTrainLogicChange;
            _unitTreatmentLogic.CHANGE += OnUnitTreatLogicChange;
            _craftLogic.CHANGE += OnCraftLogicChange;
            _researchCardLogic.ACCELERATE_RESEARCH += OnResearchCardLogicChange;
            _researchCardLogic.ADD += OnResearchCardLogicChange;
            _researchCardLogic.CANCEL += OnResearchCardLogicChange;
        }

        private void Removelisteners()
        {
            _notificationSettings.ON_GROUP_CHANGE -= OnNotificationGroupChange;
            _upgradeLogic.CHANGE -= OnUpgardeLogicchange;
            _changeTypeLogic.CHANGE -= OnChangeBuildingTypeLogicChange;
            _unitTrainLogic.CHANGE -= OnUnitTrainLogicChange;
            _unitTreatmentLogic.CHANGE -= OnUnitTreatLogicChange;
            _craftLogic.CHANGE -= OnCraftLogicChange;
            _researchCardLogic.ACCELERATE_RESEARCH -= OnResearchCardLogicChange;
            _researchCardLogic.ADD -= OnResearchCardLogicChange;
            _researchCardLogic.CANCEL -= OnResearchCardLogicChange;
        }

        private void CheckNotifications()
        {
            CheckBuildingsNotification();
            CheckUnitsNotification();
            CheckCraftThings();
            CheckKnowlage();
        }

        /// <summary>
        /// Picks the smallest time above zero among construction, upgrade and type change; zero
        /// means no pending timer. E.g. construct 0, upgrade 300, change type 120: upgrade is taken
        /// at 300, then change type replaces it at 120. On equal times the earlier candidate stays,
        /// since the comparison is strict.
        /// </summary>
        private void CheckBuildingsNotification()
        {
            if (_currentBuildingsNotification != null)
            {
                _localNotification.CancelNotification(_currentBuildingsNotification.Id);
                _currentBuildingsNotification = null;
            }
            _sendTime = 0f;
            _sendNotification = null;
            float constructTime = CalculateBuildingConstruct();
            // The _sendTime == 0 test lets the first positive candidate win while nothing has been
            // chosen yet.
            if (constructTime > 0f && (_sendTime == 0f || constructTime < _sendTime))
            {
                _sendNotification = LocalNotificationIds.BUILDING_CONSTRUCT;
                _sendTime = constructTime;
            }
            float upgradeTime = CalculateBuildingUpgrade();
            if (upgradeTime > 0f && (_sendTime == 0f || upgradeTime < _sendTime))
            {
                _sendNotification = LocalNotificationIds.BUILDING_UPGRADE;
                _sendTime = upgradeTime;
            }
            float changeTypeTime = CalculateBuildingChangeType();
            if (changeTypeTime > 0f && (_sendTime == 0f || changeTypeTime < _sendTime))
            {
                _sendNotification = LocalNotificationIds.BUILDING_CHANGE_TYPE;
                _sendTime = changeTypeTime;
            }
            if (_sendNotification != null)
            {
                // The out argument stores the scheduled notification so the next building check
                // can cancel it.
                _localNotification.SendNotification(_sendNotification, _sendTime, out _currentBuildingsNotification);
            }
        }

        /// <summary>
        /// Same selection over training and healing, so train 0 and heal 45 sends HEAL_TROOPS at
        /// 45.
        /// </summary>
        private void CheckUnitsNotification()
        {
            if (_currentUnitsNotification != null)
            {
                _localNotification.CancelNotification(_currentUnitsNotification.Id);
                _currentUnitsNotification = null;
            }
            _sendTime = 0f;
            _sendNotification = null;
            float trainTime = CalculateUnitsTrain();
            if (trainTime > 0f && (_sendTime == 0f || trainTime < _sendTime))
            {
                _sendNotification = LocalNotificationIds.CREATE_TROOPS;
                _sendTime = trainTime;
            }
            float healTime = CalculateUnitsHeal();
            if (healTime > 0f && (_sendTime == 0f || healTime < _sendTime))
            {
                _sendNotification = LocalNotificationIds.HEAL_TROOPS;
                _sendTime = healTime;
            }
            if (_sendNotification != null)
            {
                _localNotification.SendNotification(_sendNotification, _sendTime, out _currentUnitsNotification);
            }
        }

        private void CheckCraftThings()
        {
            if (_currentCraftNotification != null)
            {
                _localNotification.CancelNotification(_currentCraftNotification.Id);
                _currentCraftNotification = null;
            }
            _sendTime = 0f;
            _sendNotification = null;
            // Takes the smallest RemainingTime above zero across all craft entries. A null or
            // empty collection, or entries all at zero or less, schedule nothing.
            Dictionary<int, IActionTimeComponent> collection = _craftLogic.Collection;
            if (collection != null && collection.Count > 0)
            {
                float shortestTime = 0f;
                foreach (KeyValuePair<int, IActionTimeComponent> item in collection)
                {
                    float remainingTime = item.Value.RemainingTime;
                    // A shortestTime of zero means still unset, so the first positive time is
                    // taken as it is.
                    if (remainingTime > 0f && (remainingTime < shortestTime || shortestTime == 0f))
                    {
                        shortestTime = remainingTime;
                    }
                }
                if (shortestTime > 0f)
                {
                    _sendNotification = LocalNotificationIds.CRAFT_THINGS;
                    _sendTime = shortestTime;
                }
            }
            if (_sendNotification != null)
            {
                _localNotification.SendNotification(_sendNotification, _sendTime, out _currentCraftNotification);
            }
        }

        private void CheckKnowlage()
        {
            if (_currentReseachCardNotification != null)
            {
                _localNotification.CancelNotification(_currentReseachCardNotification.Id);
                _currentReseachCardNotification = null;
            }
            _sendTime = 0f;
            _sendNotification = null;
            // Same scan as crafting, run over the research collection.
            Dictionary<int, IActionTimeComponent> collection = _researchCardLogic.Collection;
            if (collection != null && collection.Count > 0)
            {
                float shortestTime = 0f;
                foreach (KeyValuePair<int, IActionTimeComponent> item in collection)
                {
                    float remainingTime = item.Value.RemainingTime;
                    if (remainingTime > 0f && (remainingTime < shortestTime || shortestTime == 0f))
                    {
                        shortestTime = remainingTime;
                    }
                }
                if (shortestTime > 0f)
                {
                    _sendNotification = LocalNotificationIds.RESEARCH_KNOWLEDGE;
                    _sendTime = shortestTime;
                }
            }
            if (_sendNotification != null)
            {
                _localNotification.SendNotification(_sendNotification, _sendTime, out _currentReseachCardNotification);
            }
        }

        /// <summary>
        /// Takes the first level-0 entry in the order GetListByMinRemainingTime returns. It returns
        /// 0 when no entry is at level 0.
        /// </summary>
        private float CalculateBuildingConstruct()
        {
            float result = 0f;
            Locations.Components.UpgradeComponent[] listByMinRemainingTime = _upgradeLogic.GetListByMinRemainingTime();
            foreach (Locations.Components.UpgradeComponent upgradeComponent in listByMinRemainingTime)
            {
                if (upgradeComponent.Level == 0)
                {
                    result = upgradeComponent.RemainingTime;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Same as the construction scan, but for the first entry above level 0.
        /// </summary>
        private float CalculateBuildingUpgrade()
        {
            float result = 0f;
            Locations.Components.UpgradeComponent[] listByMinRemainingTime = _upgradeLogic.GetListByMinRemainingTime();
            foreach (Locations.Components.UpgradeComponent upgradeComponent in listByMinRemainingTime)
            {
                if (upgradeComponent.Level > 0)
                {
                    result = upgradeComponent.RemainingTime;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Smallest positive remaining time among type-change components. A null list or no
        /// positive time gives 0.
        /// </summary>
        private float CalculateBuildingChangeType()
        {
            float result = 0f;
            List<Locations.Components.ChangeBuildingTypeComponent> list = _changeTypeLogic.Collection();
            if (list != null)
            {
                foreach (Locations.Components.ChangeBuildingTypeComponent item in list)
                {
                    float remainingTime = item.RemainingTime;
                    if (remainingTime > 0f && (remainingTime < result || result == 0f))
                    {
                        result = remainingTime;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Passed through unchanged; zero or less counts as no timer in CheckUnitsNotification.
        /// </summary>
        private float CalculateUnitsTrain()
        {
            return _unitTrainLogic.RemainingTime;
        }

        private float CalculateUnitsHeal()
        {
            return _unitTreatmentLogic.RemainingTime;
        }

        /// <summary>
        /// The object id is not used; the whole building group is rechecked.
        /// </summary>
        private void OnUpgardeLogicchange(int objectId)
        {
            CheckBuildingsNotification();
        }

        private void OnChangeBuildingTypeLogicChange(int objectId)
        {
            CheckBuildingsNotification();
        }

        private void OnUnitTrainLogicChange()
        {
            CheckUnitsNotification();
        }

        private void OnUnitTreatLogicChange()
        {
            CheckUnitsNotification();
        }

        private void OnCraftLogicChange()
        {
            CheckCraftThings();
        }

        private void OnResearchCardLogicChange(int id)
        {
            CheckKnowlage();
        }

        /// <summary>
        /// The mode argument is not read, and groups other than these five are ignored.
        /// </summary>
        private void OnNotificationGroupChange(NotificationGroup group, GroupMode mode)
        {
            switch (group)
            {
                case NotificationGroup.ALL:
                    CheckNotifications();
                    break;
                case NotificationGroup.BUILDINGS:
                    CheckBuildingsNotification();
                    break;
                case NotificationGroup.UNITS:
                    CheckUnitsNotification();
                    break;
                case NotificationGroup.CRAFT_THINGS:
                    CheckCraftThings();
                    break;
                case NotificationGroup.RESEARCH_KNOWLEDGE:
                    CheckKnowlage();
                    break;
            }
        }

        /// <summary>
        /// Detaches what AddListeners attached; for another player's location, none were attached.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            Removelisteners();
        }
    }
}
