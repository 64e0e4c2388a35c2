/*
 * Builds the battles window's list of active fights and keeps it current. On show it subscribes to
 * location selection and fight-collection changes, rebuilds every row from ActiveFightsManager,
 * and starts a per-tick countdown. The timer is unhooked at HideStart, but the other two
 * subscriptions are only removed in OnIntentClose. Row buttons in the view either join a fight or
 * start an auto-fight, and then close the window. The timer walks the fight list cached by the
 * last rebuild, so rows and countdowns stay matched until the next rebuild.
 */
using System.Collections.Generic;
using System.Linq;
using Locations;
using Locations.Logics;
using Managers;
using Net;
using Pirates.Managers;
using Pirates.UI.Views;
using Pirates.Utilities;
using UnityEngine;
using Utilities;

namespace Pirates.UI.Mediators
{
    /// <summary>
    /// Adds no members to WindowData.
    /// </summary>
    public class FightsActiveWindowData : WindowData
    {
    }

    public class FightsActiveWindowMeidator : BaseWindowMediator<FightsActiveWindowView>
    {
        [Injection.Inject]
        ActiveFightsManager _activeFightsManager;

        [Injection.Inject]
        LocalizationManager _localization;

        [Injection.Inject]
        ISpriteManager _spriteManager;

        [Injection.Inject]
        TimeFormat _timeFormat;

        [Injection.Inject]
        LocationModel _locationModel;

        [Injection.Inject]
        ITimer _timer;

        /// <summary>
        /// A snapshot of the manager's collection taken at the last rebuild, which TimerHandler
        /// iterates; it is null until the first show.
        /// </summary>
        List<ActiveFight> _fightsLIst;

        /// <summary>
        /// The countdown span, 3 * 60 = 180, in the same units as fight.time and
        /// TimeManager.unscaledTime.
        /// </summary>
        readonly float TIME_FOR_START_AUTO_LAND = 3 * 60;
        public override void Mediate(object value)
        {
            base.Mediate(value);

            Target.INFO += TargetOnInfo;
            Target.FIGHT += TargetOnFight;
            Target.AUTO_FIGHT += TargetOnAutofight;
        }

        public override void UnMediate()
        {
            base.UnMediate();

            Target.INFO -= TargetOnInfo;
            Target.FIGHT -= TargetOnFight;
            Target.AUTO_FIGHT -= TargetOnAutofight;
        }

        public override void ShowStart()
        {
            base.ShowStart();
            Target.TitleLabel = _localization.Get(UIText.BATTLES);
            Target.EmptyTitle = _localization.Get("empy");
            // These subscriptions are added on every show. They are removed only in OnIntentClose,
            // not in HideStart as the timer is.
            _locationModel.SelectLocation += LocationModelOnSelectLocation;
            _activeFightsManager.CHANGED += ActiveFightsManagerOnChanged;
            // Rows are built before the timer is hooked, so the first tick already finds
            // _fightsLIst set.
            UpdatePlaceholders();
            CheckLocationIsSelf();
            _timer.TICK += TimerHandler;
        }

        public override void HideStart()
        {
            base.HideStart();
            _timer.TICK -= TimerHandler;
        }

        private void UpdatePlaceholders()
        {
            // The array is sized from Count but filled by walking Collection, so the two must
            // agree in size for every slot to be filled without overrunning.
            var placeholders = new FightsActiveWindowView.Entity[_activeFightsManager.Count];
            int index = 0;
            _fightsLIst = _activeFightsManager.Collection;
            foreach (var fight in _fightsLIst)
            {
                // TimeValue first shows the raw fight.time, and the next timer tick replaces it
                // with the remaining countdown. The clan falls back to the localized no_clan text
                // when the enemy has no clan info.
                placeholders[index] = new FightsActiveWindowView.Entity
                {
                    FightId = fight.id,
                    AttackButton = _localization.Get(UIText.ToBattle),
                    AutoAttackButton = _localization.Get(UIText.AutoAttack),
                    Icon = _spriteManager.GetSprite(fight.enemy.icon),
                    Name = fight.enemy.name,
                    IsAttack = fight.isAttack,
                    CoordsTitle = _localization.Get(UIText.COORDINATES) + ":",
                    CoordsValue = fight.enemy.sectorInfo.coords.ToString("x:{x}, y:{y}"),
                    RatingTitle = _localization.Get("power") + ":",
                    RatingValue = fight.enemy.rating.ToString(),
                    ClanTitle = _localization.Get(UIText.Clan) + ":",
                    ClanValue = fight.enemy.clanInfo != null ? fight.enemy.clanInfo.name : _localization.Get("no_clan"),
                    TimeTitle = _localization.Get(UIText.Time) + ":",
                    TimeValue = _timeFormat.BuildFormat(fight.time, false, true, true, true, true),
                    CurrentBattle = _localization.Get(UIText.BATTLE_CURRENT),
                    IsCurrent = _activeFightsManager.IsCurrent(fight.id)
                };

                index += 1;
            }

            // An empty list switches the view to its empty-state object and hides the row
            // container.
            Target.IsEmpty = placeholders.Length == 0;
            Target.SetContent(placeholders);
        }

        private void LocationModelOnSelectLocation(Location location)
        {
            UpdatePlaceholders();
            CheckLocationIsSelf();
        }

        private void ActiveFightsManagerOnChanged()
        {
            UpdatePlaceholders();
            CheckLocationIsSelf();
        }

        protected override void OnIntentClose()
        {
            _activeFightsManager.CHANGED -= ActiveFightsManagerOnChanged;
            _locationModel.SelectLocation -= LocationModelOnSelectLocation;
            base.OnIntentClose();
        }

        private void TargetOnFight(long fightId)
        {
            _activeFightsManager.Join(fightId);
            Close(false);
        }

        private void TargetOnAutofight(long fightId)
        {
            _activeFightsManager.AutoFight(fightId);
            Close(false);
        }

        void TimerHandler()
        {
            // Null only before the first rebuild.
            if(_fightsLIst != null)
                foreach (var fight in _fightsLIst)
                {
                    UpdateTimeInPlaceholder(fight.id, fight.time);
                }
        }

        void UpdateTimeInPlaceholder(long fightID, float fightStartTimeAgo)
        {
            var fightPlaceholder = Target.GetViewById(fightID);
            // A fight whose row is not in the view is skipped.
            if (fightPlaceholder != null)
            {
                var addTimeToArr = _activeFightsManager.GetAddTimeByFightId(fightID);
                // Elapsed time is fight.time plus the time since the manager's add time. For
                // example, fight.time 30, add time 1000 and unscaledTime 1050 give 80 elapsed and
                // 180 - 80 = 100 remaining. Once elapsed passes 180 the display stays at 0.
                var fightingTime = fightStartTimeAgo + (TimeManager.unscaledTime - addTimeToArr);
                var timeToEndFightWave = TIME_FOR_START_AUTO_LAND - fightingTime;
                float timeToShow = timeToEndFightWave > 0 ? timeToEndFightWave : 0;

                fightPlaceholder.TimeValue = _timeFormat.BuildFormat(timeToShow, false, true, true, true, true);
            }
        }

        void CheckLocationIsSelf()
        {
            if (_locationModel.Current != null)
            {
                // Fullscreen is used only away from the player's own location. With no current
                // location, the layout is left as it was.
                Target.SetFullscreen(!_locationModel.Current.IsSelf);
            }
        }

        void TargetOnInfo(long fightId)
        {
        }
    }
}
