/*
 * Schedules or cancels the device's local notification for spell training completion, and clears
 * the app badge count whenever the application regains focus.
 */
using UnityEngine;
using Injection;
using Locations;
using Locations.Managers;
using Locations.Logics.Train;
using Locations.Logics;
using Locations.Components;
using Pirates.UI.Windows;

namespace Pirates.Managers
{
    public class LocalPushNotificationManager : LocationManager
    {
        [Inject]
        private LocalPushNotification _localPushNotification;
        
        private ResourceLogic _resourceLogic;
        
        private SpellTrainLogic _spellTrainLogic;
        
        private LocationUnitTrainLogic _unitTrainLogic;
        
        private LocationDowngradeLogic _locationDowngradeLogic;

        protected override void Initialize()
        {
        }
        
        private void InitializeManagers(Location location)
        {
        }

        /// <summary>
        /// Unity calls this when the application gains or loses focus; only gaining focus clears
        /// the badge.
        /// </summary>
        private void OnApplicationFocus(bool focusStatus)
        {
            if (focusStatus)
            {
                _localPushNotification.ClearBadgeCount();
            }
        }

        /// <summary>
        /// With a positive TotalTime the notification is set for TotalTime / 1000 using integer
        /// division, so 90500 gives 90; zero or negative cancels all SPELL_COMPLETE notifications,
        /// and nothing happens while either reference is null.
        /// </summary>
        public void SpellTraintChange()
        {
            if(_spellTrainLogic != null && _localPushNotification != null && _spellTrainLogic.TotalTime > 0)
            {
                _localPushNotification.SetNotification(
                    LocalNotificationType.SPELL_COMPLETE, _spellTrainLogic.TotalTime / 1000);
            }
            else if(_spellTrainLogic != null && _localPushNotification != null && _spellTrainLogic.TotalTime <= 0)
            {
                _localPushNotification.CancelNotificationsByType(
                    LocalNotificationType.SPELL_COMPLETE);
            }
        }

        private void UnitTraintChange()
        {
        }

        private void DownGradeChange(int objectId)
        {
        }

        private void AddCallBack()
        {
        }

        private void ClearCallBack()
        {
        }

        /// <summary>
        /// Sorts larger RemainingTime first: x goes after y when x has less time left, and equal
        /// times return -1.
        /// </summary>
        private static int CompareUpgradeDescending(DowngradeComponent x, DowngradeComponent y)
        {
            return x.RemainingTime < y.RemainingTime ? 1 : -1;
        }

        public override void Dispose()
        {
        }
    }
}
