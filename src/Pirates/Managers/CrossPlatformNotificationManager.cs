/*
 * Keeps one tracked local notification per gameplay category (quests, marches, VIP, hero energy,
 * boosts, shield) in step with game state. Each Check method first cancels its category's
 * previously scheduled notification, then finds the soonest relevant event, schedules it through
 * CrossPlatformLocalNotification, and stores the returned descriptor for the next cancel. Checks
 * rerun on each manager's change event and when a settings group changes. Marches are checked only
 * once the user march manager reports it is initialized. On application quit, three offline
 * reminders are scheduled. _sendNotification and _sendTime are scratch fields shared by all checks
 * and reset at the start of each one.
 */
using System;
using System.Collections.Generic;

using Injection;

using Map;

using MVC.Applications;

using Records;
using Records.Initialization;

using Pirates.UI.WindowsData;

namespace Pirates.Managers
{
    /// <summary>
    /// Orders marches soonest first by the RemainingTime the given MarchManager reports for each
    /// march id; equal times compare as 0.
    /// </summary>
    public class SortFigtsById : IComparer<MarchData>
    {
        private readonly MarchManager _mapMarchManager;

        public SortFigtsById(MarchManager manager)
        {
            _mapMarchManager = manager;
        }

        public int Compare(MarchData left, MarchData right)
        {
            float leftTime = _mapMarchManager.Get(left.Id).RemainingTime;
            float rightTime = _mapMarchManager.Get(right.Id).RemainingTime;
            if (leftTime > rightTime)
                return 1;
            if (leftTime < rightTime)
                return -1;

            return 0;
        }
    }

    /// <summary>
    /// Orders boosts soonest first by RemainingTime, so the first qualifying boost in the sorted
    /// list ends earliest.
    /// </summary>
    public class SortBoostByRemainingTime : IComparer<BoostItem>
    {
        public int Compare(BoostItem left, BoostItem right)
        {
            if (left.RemainingTime > right.RemainingTime)
                return 1;
            if (left.RemainingTime < right.RemainingTime)
                return -1;

            return 0;
        }
    }

    public class CrossPlatformNotificationManager : global::Managers.Manager
    {
        /// <summary>
        /// Seconds subtracted from VIP, boost and shield end times, so the expiry notice fires 900
        /// s (15 minutes) before the end.
        /// </summary>
        private const int SHOW_DELAY = 900;
        /// <summary>
        /// 24 * 3600 seconds; the next two constants are 3 and 7 times that.
        /// </summary>
        private const float ONE_DAY_IN_SECOND = 86400f;
        private const float TREE_DAY_IN_SECOND = 259200f;
        private const float SEVEN_DAY_IN_SECOND = 604800f;

        [Inject]
        private CrossPlatformLocalNotification _localNotification;

        [Inject]
        private QuestManager _questManager;

        [Inject]
        private QuestsMap _questsMap;

        [Inject]
        private MapUserMarchManager _mapUserMarchManager;

        [Inject]
        private PlayerInfo _playerInfo;

        [Inject]
        private MapWorldManager _mapWorldManager;

        [Inject]
        private MapMarchManager _mapMarchManager;

        [Inject]
        private VIPManager _vipManager;

        [Inject]
        private HeroManager _heroManager;

        [Inject]
        private BoostsManager _boostsManager;

        [Inject]
        private ItemsMap _itemsMap;

        [Inject]
        private ShieldManager _shieldManager;

        [Inject]
        private IApplication _application;

        [Inject]
        private LocalNotificationSettingsManager _localNotificationSettings;

        /// <summary>
        /// Descriptor last scheduled for each category, or null when nothing is pending. Each Check
        /// cancels by this id before it reschedules.
        /// </summary>
        private LocalNotificationProperties _currentQuestNotification;
        private LocalNotificationProperties _currentMarchNotification;
        private LocalNotificationProperties _currentVipNotification;
        private LocalNotificationProperties _currentHeroEnergyNotification;
        private LocalNotificationProperties _currentActiveBootsNotification;
        private LocalNotificationProperties _currentActiveShieldNotification;

        /// <summary>
        /// Scratch state filled by whichever Check is running and read at its end. The names
        /// reflect nothing between calls.
        /// </summary>
        private LocalNotificationProperties _sendNotification;

        private float _sendTime;

        protected override void Initialize()
        {
            base.Initialize();
            // Clears everything scheduled earlier, including offline reminders set on the last
            // quit, before the checks below reschedule from current state.
            _localNotification.CancelAllNotification();

            MVC.Log.Info(Channel.Notifications, "LNM: initialize Manager: ");

            CheckNotifications();

            // When marches are already initialized, CheckNotifications has just checked them too,
            // so they are checked twice here.
            if (_mapUserMarchManager.Initialized)
                OnMarchesInitializad();
            else
                _mapUserMarchManager.INITIALIZE_EVENT += OnMarchesInitializad;

            AddListeners();
        }

        private void OnMarchesInitializad()
        {
            // Unsubscribes itself so this setup runs once, even if the initialize event fires
            // again.
            _mapUserMarchManager.INITIALIZE_EVENT -= OnMarchesInitializad;

            CheckMarches();
            // MARCHES_CHANGED is subscribed only here, because Marches is only relied on after
            // initialization.
            _mapUserMarchManager.Marches.MARCHES_CHANGED += OnActiveMarchesChange;
        }

        private void AddListeners()
        {
            MVC.Log.Info(Channel.Notifications, "LNM: add listener: ");
            _localNotificationSettings.ON_GROUP_CHANGE += OnSettingsGroupChange;
            _application.QUIT += SetOffLineNotifications;
            _questManager.CHANGE += OnQuestChange;
            _questManager.OnDataUpdated += OnQuestChange;
            _vipManager.CHANGE += OnVipChange;
            _heroManager.OnChange += OnHeroManagerChange;
            _boostsManager.OnChanged += OnBoostManagerChange;
            _shieldManager.OnChange += OnShieldManagerChange;
        }

        private void RemoveListeners()
        {
            UnityEngine.Debug.Log("LNM: remove listener: ");
            _localNotificationSettings.ON_GROUP_CHANGE -= OnSettingsGroupChange;
            _application.QUIT -= SetOffLineNotifications;
            _questManager.CHANGE -= OnQuestChange;
            _questManager.OnDataUpdated -= OnQuestChange;
            // Marches can be null when initialization never completed, in which case this handler
            // was never added.
            if (_mapUserMarchManager.Marches != null)
                _mapUserMarchManager.Marches.MARCHES_CHANGED -= OnActiveMarchesChange;
            _vipManager.CHANGE -= OnVipChange;
            _heroManager.OnChange -= OnHeroManagerChange;
            _boostsManager.OnChanged -= OnBoostManagerChange;
            _shieldManager.OnChange -= OnShieldManagerChange;
        }

        private void CheckNotifications()
        {
            CheckQuestNotification();
            CheckVip();
            CheckHeroRecover();
            CheckBoostAvailable();
            CheckShield();
            if (_mapUserMarchManager.Initialized)
                CheckMarches();
        }

        private void CheckQuestNotification()
        {
            if (_currentQuestNotification != null)
            {
                _localNotification.CancelNotification(_currentQuestNotification.Id);
                _currentQuestNotification = null;
            }

            // 0 means no running quest was found; the check below treats only positive ids as a
            // selected quest.
            int id = 0;
            _sendNotification = null;
            _sendTime = 0;
            QuestItemData[] quests = _questManager.Collection;
            if (quests != null)
            {
                foreach (QuestItemData quest in quests)
                {
                    if (quest.RemainingTime > 0)
                    {
                        // _sendTime == 0 means nothing has been chosen yet. Otherwise a quest
                        // replaces the choice when its RemainingTime is smaller; for quests at 300
                        // and 120 s, the 120 s quest wins. The stored time comes from
                        // GetRemainingQuestTime.
                        if (_sendTime == 0 || quest.RemainingTime < _sendTime)
                        {
                            _sendTime = _questManager.GetRemainingQuestTime(quest.Id);
                            id = quest.Id;
                        }
                    }
                }
            }
            if (id > 0)
            {
                QuestRecordInitialize record = _questsMap.GetById(id);
                // Quest types other than Ordinary, Clans and Vip leave _sendNotification null, so
                // only the refresh timer below can schedule anything.
                if (record.type == TypeQuest.Ordinary)
                    _sendNotification = LocalNotificationIds.SIMPLE_QUEST_COMPLETE;
                else if (record.type == TypeQuest.Clans)
                    _sendNotification = LocalNotificationIds.CLAN_QUEST_COMPLETE;
                else if (record.type == TypeQuest.Vip)
                    _sendNotification = LocalNotificationIds.VIP_QUEST_COMPLETE;
            }

            float time = _questManager.UpdateQuestsRemainingTime;
            // The quest refresh timer takes over when no quest was picked, or when it fires
            // earlier. For example, a quest at 600 s and a refresh at 300 s send
            // QUEST_TIMER_UPDATE at 300 s.
            if ((_sendTime <= 0 && time > 0) || (_sendTime > 0 && time > 0 && time < _sendTime))
            {
                _sendNotification = LocalNotificationIds.QUEST_TIMER_UPDATE;
                _sendTime = time;
            }

            if (_sendNotification != null)
                _localNotification.SendNotification(_sendNotification, _sendTime, out _currentQuestNotification);
        }

        private void CheckMarches()
        {
            if (_currentMarchNotification != null)
            {
                _localNotification.CancelNotification(_currentMarchNotification.Id);
                _currentMarchNotification = null;
            }
            _sendNotification = null;
            MarchData currentMarch = null;
            _sendTime = 0;
            List<MarchData> marches = _mapUserMarchManager.Marches.GetAllMarches();
            if (marches == null)
                return;

            // March timing for the current server. Without it the list is not sorted and no
            // notification is sent, because the block below also needs marchState.
            MarchManager marchState = _mapMarchManager.Get(_mapWorldManager.ServerId);
            if (marchState != null)
                marches.Sort(new SortFigtsById(marchState));

            // Takes the first match in sorted order: a fight, scouting or defence march that has
            // not returned, or an NPC or resource march in either state.
            foreach (MarchData data in marches)
            {
                if (!data.IsReturned)
                {
                    if (data.Type == MarchType.Fight || data.Type == MarchType.Scouting || data.Type == MarchType.DefenceUnits)
                    {
                        currentMarch = data;
                        break;
                    }
                }
                if (data.Type == MarchType.Npc || data.Type == MarchType.Resources)
                {
                    currentMarch = data;
                    break;
                }
            }
            if (currentMarch != null && marchState != null)
            {
                MapMarch info = marchState.Get(currentMarch.Id);
                _sendTime = info.RemainingTime;

                if (currentMarch.Type == MarchType.Fight && currentMarch.IsAutoAttack)
                    _sendNotification = LocalNotificationIds.ATTACK_MARCH_REACH_TARGET_FAST_FIGHT;
                else if (currentMarch.Type == MarchType.Fight && !currentMarch.IsAutoAttack)
                    _sendNotification = LocalNotificationIds.ATTACK_MARCH_REACH_TARGET;
                else if (currentMarch.Type == MarchType.Scouting)
                    _sendNotification = LocalNotificationIds.ESPIONAGE_REACH_TARGET;
                else if (currentMarch.Type == MarchType.DefenceUnits)
                    _sendNotification = LocalNotificationIds.REINFORCEMENT_REACH_TARGET;
                else if (currentMarch.Type == MarchType.Npc)
                {
                    _sendNotification = LocalNotificationIds.MARCH_NPC_COMPLETED;

                    // An NPC or resource march that has not returned has info.TotalTime added to
                    // its remaining time; for example, 120 s remaining and a total of 300 s give
                    // 420 s.
                    if (!currentMarch.IsReturned)
                        _sendTime += info.TotalTime;
                }
                else if (currentMarch.Type == MarchType.Resources)
                {
                    _sendNotification = LocalNotificationIds.CARAVAN_COMPLETED;

                    if (!currentMarch.IsReturned)
                        _sendTime += info.TotalTime;
                }
            }
            // Skips zero, negative and infinite times, which can come from missing or unbounded
            // march timing.
            if (_sendNotification != null && _sendTime > 0 && !Single.IsInfinity(_sendTime))
                _localNotification.SendNotification(_sendNotification, _sendTime, out _currentMarchNotification);
        }

        private void CheckVip()
        {
            if (_currentVipNotification != null)
            {
                _localNotification.CancelNotification(_currentVipNotification.Id);
                _currentVipNotification = null;
            }

            _sendNotification = null;
            _sendTime = 0;

            if (_vipManager.IsActive)
            {
                // For example, 3600 s of VIP left gives a notice at 2700 s; 900 s or less left
                // schedules nothing.
                float diff = _vipManager.RemainingTime - SHOW_DELAY;
                if (diff > 0)
                {
                    _sendNotification = LocalNotificationIds.VIP_STATUS_ENDED;
                    _sendTime = diff;
                }
            }

            if (_sendNotification != null)
                _localNotification.SendNotification(_sendNotification, _sendTime, out _currentVipNotification);
        }

        private void CheckHeroRecover()
        {
            if (_currentHeroEnergyNotification != null)
            {
                _localNotification.CancelNotification(_currentHeroEnergyNotification.Id);
                _currentHeroEnergyNotification = null;
            }

            _sendNotification = null;
            _sendTime = 0;

            // Sends only for a finite, positive time until energy is recovered.
            if (!Single.IsInfinity(_heroManager.EnergyRemainingTime) && _heroManager.EnergyRemainingTime > 0)
            {
                _sendTime = _heroManager.EnergyRemainingTime;
                _sendNotification = LocalNotificationIds.HERO_ENERGY_RECOVERED;
            }

            if (_sendNotification != null)
                _localNotification.SendNotification(_sendNotification, _sendTime, out _currentHeroEnergyNotification);
        }

        private void CheckBoostAvailable()
        {
            if (_currentActiveBootsNotification != null)
            {
                _localNotification.CancelNotification(_currentActiveBootsNotification.Id);
                _currentActiveBootsNotification = null;
            }

            _sendNotification = null;
            _sendTime = 0;

            if (_boostsManager.ActiveBoostsCount > 0)
            {
                List<BoostItem> activeBoosts = _boostsManager.ActiveBoosts;
                // Sorts the list returned by BoostsManager in place.
                activeBoosts.Sort(new SortBoostByRemainingTime());
                foreach (BoostItem item in activeBoosts)
                {
                    ItemRecord record = _itemsMap.GetItemByIdAndLevel(item.id, item.level);
                    var diff = item.RemainingTime - SHOW_DELAY;

                    // Shield items are skipped here because CheckShield covers the shield
                    // separately. For boosts at 600 s and 2000 s, the 600 s one is passed over
                    // (diff -300) and the notice fires at 1100 s.
                    if (record.actionType != global::Types.ItemActionType.Shield)
                    {
                        if (diff > 0)
                        {
                            _sendNotification = LocalNotificationIds.MULTIBOOST_ENDED;
                            _sendTime = diff;
                            break;
                        }
                    }
                }
            }

            if (_sendNotification != null)
                _localNotification.SendNotification(_sendNotification, _sendTime, out _currentActiveBootsNotification);
        }

        private void CheckShield()
        {
            if (_currentActiveShieldNotification != null)
            {
                _localNotification.CancelNotification(_currentActiveShieldNotification.Id);
                _currentActiveShieldNotification = null;
            }

            _sendNotification = null;
            _sendTime = 0;

            // Same 900 s lead as VIP; for example, a shield time of 1000 s gives a notice at 100
            // s.
            float diff = _shieldManager.ShieldTime - SHOW_DELAY;
            if (diff > 0)
            {
                _sendNotification = LocalNotificationIds.SHIELD_ENDED;
                _sendTime = diff;
            }

            if (_sendNotification != null)
                _localNotification.SendNotification(_sendNotification, _sendTime, out _currentActiveShieldNotification);
        }

        /// <summary>
        /// Runs on application QUIT. These reminders are not tracked in a current field; the
        /// CancelAllNotification call in Initialize clears them on the next launch. They still pass
        /// through the settings and night rules.
        /// </summary>
        private void SetOffLineNotifications()
        {
            _localNotification.SendNotification(LocalNotificationIds.ONE_DAY_OFFLINE, ONE_DAY_IN_SECOND);
            _localNotification.SendNotification(LocalNotificationIds.TREE_DAY_OFFLINE, TREE_DAY_IN_SECOND);
            _localNotification.SendNotification(LocalNotificationIds.SEVEN_DAY_OFFLINE, SEVEN_DAY_IN_SECOND);
        }

        private void OnQuestChange()
        {
            CheckQuestNotification();
        }

        private void OnActiveMarchesChange()
        {
            CheckMarches();
        }

        private void OnVipChange()
        {
            CheckVip();
        }

        private void OnHeroManagerChange()
        {
            CheckHeroRecover();
        }

        private void OnBoostManagerChange()
        {
            CheckBoostAvailable();
        }

        private void OnShieldManagerChange()
        {
            CheckShield();
        }

        /// <summary>
        /// Rechecks only the categories tied to the changed group. BOOST_AND_SHIELD covers two
        /// checks, ALL reruns every check, and other groups cause no change.
        /// </summary>
        private void OnSettingsGroupChange(NotificationGroup group, GroupMode mode)
        {
            if (group == NotificationGroup.QUEST)
                CheckQuestNotification();
            else if (group == NotificationGroup.MARCHES_ON_MAP)
                CheckMarches();
            else if (group == NotificationGroup.VIP_STATUS)
                CheckVip();
            else if (group == NotificationGroup.HERO_ENERGY)
                CheckHeroRecover();
            else if (group == NotificationGroup.BOOST_AND_SHIELD)
            {
                CheckBoostAvailable();
                CheckShield();
            }
            else if (group == NotificationGroup.ALL)
                CheckNotifications();
        }

        public override void Dispose()
        {
            base.Dispose();
            UnityEngine.Debug.Log("LNM: dispose Manager: ");
            // Removes the event handlers only; notifications already scheduled stay with the
            // platform.
            RemoveListeners();
        }
    }
}
