/*
 * Binds the archipelago map HUD view to the map, window and march services. Mediate expects Target
 * to be set already. It subscribes the view's buttons, which open windows, queue actions or move
 * the map, and it subscribes to march, garrison, incoming-attack and look-cell changes that
 * refresh the view; UnMediate removes the same handlers. UpdateNearestMarchesAndGarrisons picks a
 * march to count down and hooks the timer tick. TimerOnTick then refreshes the remaining-time
 * label until the march no longer updates, and picks again.
 */
using System;
using System.Linq;
using Injection;
using Locations.Logics;
using Map;
using MVC.HUD;
using MVC.Mediator;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Types;
using Pirates.UI.Models;
using Pirates.UI.Views;
using Pirates.UI.Windows;
using Pirates.UI.WindowsData;
using Utilities;

namespace Pirates.UI
{
    public class HUDMapArchipelagoMediator : IMediator, IHUDMediator<HUDMapArchipelagoView>, IMediator<HUDMapArchipelagoView>, IDisposable
    {
        [Inject]
        private MapManager _mapManager;

        [Inject]
        private IWindowsManager _windowsManager;

        [Inject]
        private MapArchipelagoManager _archipelagoManager;

        [Inject]
        private LocalizationManager _localization;

        [Inject]
        private MapUserMarchManager _mapUserMarch;

        [Inject]
        private global::Managers.ActionManager _actionManager;

        [Inject]
        private UILinkStorageManager _uiLinkStorageManager;

        [Inject]
        private IncomingMarchesHudManager _incomingMarchesHudManager;

        [Inject]
        private global::Managers.ITimer _timer;

        [Inject]
        private IInject _inject;

        /// <summary>
        /// Created and injected anew in each Mediate, and used to fill and advance the nearest
        /// march model.
        /// </summary>
        private CampaignLogic _campaignLogic;

        /// <summary>
        /// Null when no march is being counted down; the timer tick is subscribed only while this
        /// is set.
        /// </summary>
        private MarchModel _nearestMarch;

        /// <summary>
        /// Reused on every tick: its label is overwritten with the remaining time, and its count is
        /// the total number of marches.
        /// </summary>
        private ButtonWithNotificationData _nearestMarchData;

        public void Mediate(object value)
        {
            Target.EXIT += ExitButtonHandlerHandler;
            Target.NAVIGATE_TO += TargetOnNavigateTo;
            Target.GO_HOME += TargetOnGoHome;
            Target.GO_WORLD += TargetOnGoWorld;
            Target.FAVOURITE += TargetOnFavourite;
            Target.GARRISON += TargetOnGarrison;
            Target.MARCHES += TargetOnMarches;
            Target.NAVIGATOR += TargetOnNavigator;
            Target.ENEMY_MARCHES += TargetOnEnemyMarches;
            _mapUserMarch.Marches.MARCHES_CHANGED += ActiveMarchesHandlerOnMarchesChanged;
            _mapUserMarch.Garrisons.GARRISONS_CHANGED += GarrisonsHandlerOnGarrisonsChanged;
            _incomingMarchesHudManager.ON_INCOMING_MARCH_TIMER_CHANGED += OnIncomingAttackTimerChanged;
            _archipelagoManager.LOOK_CELL += ArchipelagoLookCellHandler;
            _uiLinkStorageManager.Link(UILinkKey.HUDMapArchipelagoView, Target);
            // Must be built and injected before the update call below, which uses it.
            _campaignLogic = new CampaignLogic();
            _inject.Inject(_campaignLogic);
            UpdateNearestMarchesAndGarrisons();
        }

        public void UnMediate()
        {
            Target.EXIT -= ExitButtonHandlerHandler;
            Target.NAVIGATE_TO -= TargetOnNavigateTo;
            Target.GO_HOME -= TargetOnGoHome;
            Target.GO_WORLD -= TargetOnGoWorld;
            Target.FAVOURITE -= TargetOnFavourite;
            Target.GARRISON -= TargetOnGarrison;
            Target.MARCHES -= TargetOnMarches;
            Target.NAVIGATOR -= TargetOnNavigator;
            Target.ENEMY_MARCHES -= TargetOnEnemyMarches;
            _mapUserMarch.Marches.MARCHES_CHANGED -= ActiveMarchesHandlerOnMarchesChanged;
            _mapUserMarch.Garrisons.GARRISONS_CHANGED -= GarrisonsHandlerOnGarrisonsChanged;
            _incomingMarchesHudManager.ON_INCOMING_MARCH_TIMER_CHANGED -= OnIncomingAttackTimerChanged;
            _archipelagoManager.LOOK_CELL -= ArchipelagoLookCellHandler;
            _uiLinkStorageManager.Unlink(UILinkKey.HUDMapArchipelagoView);
            // The tick may still be subscribed from the last march update, so it is dropped here
            // as well.
            _timer.TICK -= TimerOnTick;
        }

        public HUDMapArchipelagoView Target { get; set; }

        public void Dispose()
        {
        }

        private void UpdateNearestMarchesAndGarrisons()
        {
            var n = _mapUserMarch.Garrisons.GarrisonsCount;
            Target.HasGarrisons = n > 0 ? new ButtonWithNotificationData(string.Empty, n) : null;
            // Unsubscribing first means repeated calls from change events leave at most one tick
            // handler attached.
            _timer.TICK -= TimerOnTick;
            _nearestMarch = null;
            if (_mapUserMarch.Marches.HasMarches)
            {
                var list = _mapUserMarch.Marches.GetAllMarches();
                // Orders marches by arrival time, CreatedTime plus DurationTime, so the searches
                // below meet them in that order.
                list.SortBy(temp => temp.CreatedTime + temp.DurationTime);
                var now = TimeManager.unscaledTime;
                // Prefers a march still under way and not waiting for attack. For example, with
                // now at 100, a march ending at 90 is skipped and one ending at 150 is chosen.
                // Only when no march qualifies does it fall back to a march waiting for attack.
                var firstMarch = list.FirstOrDefault(temp => now < temp.CreatedTime + temp.DurationTime && !temp.IsWaitingForAttack);
                if (firstMarch == null)
                {
                    firstMarch = list.FirstOrDefault(temp => temp.IsWaitingForAttack);
                }
                if (firstMarch != null)
                {
                    // The badge count is list.Count, so it covers every march, not only the one
                    // being timed.
                    _nearestMarchData = new ButtonWithNotificationData(string.Empty, list.Count);
                    _nearestMarch = new MarchModel(firstMarch.Id);
                    _campaignLogic.UpdateMarch(_nearestMarch, firstMarch);
                    _timer.TICK += TimerOnTick;
                }
            }
            // Clears the countdown when no march qualified, including when every march has ended
            // and none is waiting.
            if (_nearestMarch == null)
            {
                Target.NearestMarchesTime = null;
            }
        }

        private void TimerOnTick()
        {
            // A false result means the nearest march can no longer be advanced. The selection is
            // then rebuilt, which unhooks this tick and may pick another march.
            var result = _campaignLogic.UpdateMarchProgress(_nearestMarch);
            if (!result)
            {
                UpdateNearestMarchesAndGarrisons();
                return;
            }
            _nearestMarchData.Label = _nearestMarch.MarchProgess.LabelRemainingTime;
            // Reassigned on every tick so the view receives the fresh label.
            Target.NearestMarchesTime = _nearestMarchData;
        }

        private void OnIncomingAttackTimerChanged(ButtonWithNotificationData value)
        {
            Target.EnemyMarchesTime = value;
        }

        private void TargetOnNavigator()
        {
            _actionManager.AddAction(new ActionOpenBuildingInfo(BuildingType.Marquee, PersonalAccountWindowTab.Profile));
        }

        private void TargetOnEnemyMarches()
        {
            // Opens the same window and tab as the marches button, passing the tab through the
            // constructor instead of the initializer.
            _windowsManager.Open(WindowId.POOL_MARCH_GARRISON, new PoolMarchGarrisonsWindowData(PoolMarchGarrisonsTab.March));
        }

        private void GarrisonsHandlerOnGarrisonsChanged()
        {
            UpdateNearestMarchesAndGarrisons();
        }

        private void ActiveMarchesHandlerOnMarchesChanged()
        {
            UpdateNearestMarchesAndGarrisons();
        }

        private void TargetOnMarches()
        {
            _windowsManager.Open(WindowId.POOL_MARCH_GARRISON, new PoolMarchGarrisonsWindowData
            {
                SelectedTab = PoolMarchGarrisonsTab.March
            });
        }

        private void TargetOnGarrison()
        {
            _windowsManager.Open(WindowId.POOL_MARCH_GARRISON, new PoolMarchGarrisonsWindowData
            {
                SelectedTab = PoolMarchGarrisonsTab.Garrison
            });
        }

        private void TargetOnFavourite()
        {
            _windowsManager.Open(WindowId.MAP_FAVOURITES);
        }

        private void ExitButtonHandlerHandler()
        {
            _mapManager.Close();
        }

        private void TargetOnGoWorld()
        {
            _actionManager.AddAction(new ActionOpenWorld());
        }

        private void TargetOnNavigateTo()
        {
            _windowsManager.Open(WindowId.MAP_MOVE_TO_COORD, new MoveCoordinatesWindowData(), true);
        }

        private void ArchipelagoLookCellHandler(Point cell)
        {
            Target.UpdateCoords(cell);
            // Passes the distance both as a number and as text: the value, a space, then the
            // localized KM string.
            Target.UpdateDistance(_archipelagoManager.LookToPlayerDistance, string.Concat(_archipelagoManager.LookToPlayerDistance, " ", _localization.Get(UIText.KM)));
            Target.UpdateDirection(cell, _archipelagoManager.PlayerCoords);
        }

        private void TargetOnGoHome()
        {
            _mapManager.NavigateTo(_archipelagoManager.PlayerCoords, false);
        }
    }
}
