/*
 * Fills the defense-battle HUD with the attacker's name, rating, clan and the remaining battle
 * time. Mediate needs a current location, because it reads the fight and battle logic from it. It
 * registers the view under a UI link key, wires the close and language events, and draws the texts
 * once. Each fight step refreshes the timer. UnMediate removes the subscriptions and the link.
 */
using Injection;
using Locations;
using Locations.Logics;
using MVC.Mediator;
using Pirates.Managers;
using Pirates.UI.Views;
using Pirates.Utilities;
using Managers;
using MVC.HUD;

namespace Pirates.UI.Mediators
{
    public class HUDBattleDefenseMediator : IHUDMediator<HUDBattleDefenseView>
    {
        #region Injection

        [Inject]
        private LocalizationManager _localizationManager;

        [Inject]
        private LocationModel _locationModel;

        [Inject]
        private TimeFormat _timeFormat;

        [Inject]
        private GerbManager _gerbManager;

        [Inject]
        private ActiveFightsManager _activeFightsManager;

        [Inject]
        private UILinkStorageManager _uiLinkStorageManager;

        #endregion

        private LocationFightLogic _fightLogic;
        private LocationBattleLogic _battleLogic;

        public HUDBattleDefenseView Target
        {
            get;
            set;
        }

        public void Dispose()
        {
        }

        public void Mediate(object value)
        {
            Target.CLOSE += TargetOnClose;
            _localizationManager.LocalizationChanged += UpdateLocalization;

            // These are read from the location that is current at Mediate and kept until the next
            // Mediate; UnMediate does not clear them.
            _fightLogic = _locationModel.Current.Get<LocationFightLogic>();
            _battleLogic = _locationModel.Current.Get<LocationBattleLogic>();

            _fightLogic.FightStep += FightLogicOnFightStep;

            _uiLinkStorageManager.Link(UILinkKey.HUDBattleDefenseView, Target);

            UpdateLocalization();
        }

        public void UnMediate()
        {
            Target.CLOSE -= TargetOnClose;
            _localizationManager.LocalizationChanged -= UpdateLocalization;

            _uiLinkStorageManager.Unlink(UILinkKey.HUDBattleDefenseView);

            // The guard covers an UnMediate that runs when _fightLogic was never assigned.
            if (_fightLogic != null)
            {
                _fightLogic.FightStep -= FightLogicOnFightStep;
            }
        }

        /// <summary>
        /// Runs again on every language change, so it rewrites the attacker's name, rating and clan
        /// along with the translated labels. An attacker without a clan gets the localized no-clan
        /// text and a null gerb, and the view hides the emblem for a null gerb.
        /// </summary>
        private void UpdateLocalization()
        {
            Target.TimeTitle = _localizationManager.Get(UIText.BATTLE_DURATION);

            Target.Name = _battleLogic.AttackerMember.Name;
            Target.Rating = _battleLogic.AttackerMember.Rating.ToString();

            Target.ButtonClose = _localizationManager.Get(UIText.BATTLE_HIDE);

            if (_battleLogic.AttackerMember.HasClan)
            {
                Target.ClanName = _battleLogic.AttackerMember.ClanInfo.Name;
                Target.ClanGerb = _gerbManager.GetGerb(_battleLogic.AttackerMember.ClanInfo.Icon);
            }
            else
            {
                Target.ClanName = _localizationManager.Get("no_clan");

                Target.ClanGerb = null;
            }
            Target.BaseAttack = _localizationManager.Get("under_attack");
        }

        private void FightLogicOnFightStep(int step)
        {
            // The timer is shown only for a real positive time. NaN, zero or a negative value
            // hides it, although the text is still formatted.
            Target.TimeEnabled = !float.IsNaN(_battleLogic.BattleRemainingTime) && _battleLogic.BattleRemainingTime > 0;
            Target.Time = _timeFormat.BuildFormat(_battleLogic.BattleRemainingTime, false, true, true, true, true);
        }

        private void TargetOnClose()
        {
            // Closing leaves the current fight through the fights manager, passing true.
            _activeFightsManager.LeaveCurrent(true);
        }
    }
}
