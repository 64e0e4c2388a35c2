/*
 * Drives the battle replay HUD. It shows the opponent from the player's side and the remaining
 * time, lets the user change the replay speed or restart the replay, and can return the player to
 * their own location. Mediate reads the fight and battle logic from the current location,
 * subscribes to the view's buttons, to language changes and to fight step and end events, then
 * draws the texts and starts with the playing layout. When the fight ends, the layout switches to
 * the finished panel if the battle is a replay. UnMediate removes the same handlers.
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
    public class HUDBattleReplayMediator : IHUDMediator<HUDBattleReplayView>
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
        private BattleReplayControl _battleReplayControl;

        #endregion

        private LocationFightLogic _fightLogic;
        private LocationBattleLogic _battleLogic;

        public HUDBattleReplayView Target
        {
            get;
            set;
        }

        public void Mediate(object value)
        {
            Target.CLOSE += TargetOnClose;

            Target.LEFT += TargetOnLeft;
            Target.RIGHT += TargetOnRight;

            Target.REPLAY_CLICK += TagredOnReplay;
            // Both close buttons, the one on the HUD and the one on the finished panel, lead to
            // the same handler.
            Target.CLOSE_REPLAY_CLICK += TargetOnClose;

            _localizationManager.LocalizationChanged += UpdateLocalization;

            _fightLogic = _locationModel.Current.Get<LocationFightLogic>();
            _battleLogic = _locationModel.Current.Get<LocationBattleLogic>();

            _fightLogic.FightEnd += OnFightEnd;
            _fightLogic.FightStep += FightLogicOnFightStep;

            UpdateLocalization();

            // Starting layout: the playing panel is visible and the finished panel is hidden until
            // OnFightEnd swaps them.
            Target.ReplayProcessContainer.gameObject.SetActive(true);
            Target.ReplayContainer.gameObject.SetActive(false);
        }

        public void UnMediate()
        {
            Target.CLOSE -= TargetOnClose;

            Target.LEFT -= TargetOnLeft;
            Target.RIGHT -= TargetOnRight;

            Target.REPLAY_CLICK -= TagredOnReplay;
            Target.CLOSE_REPLAY_CLICK -= TargetOnClose;

            _localizationManager.LocalizationChanged -= UpdateLocalization;

            if (_fightLogic != null)
            {
                _fightLogic.FightStep -= FightLogicOnFightStep;
                _fightLogic.FightEnd -= OnFightEnd;
            }
        }

        private void UpdateLocalization()
        {
            Target.TimeTitle = _localizationManager.Get(UIText.BATTLE_DURATION);
            Target.ReplayTitle = _localizationManager.Get(UIText.BATTLE_ACCELERATED_HINT);

            Target.ButtonClose = _localizationManager.Get(UIText.BATTLE_HIDE);

            // For an attacker or an observer the opponent shown is the defender; for a defender it
            // is the attacker. If none of the three flags is set, the name and rating keep their
            // previous values.
            if (_battleLogic.IsAttacker || _battleLogic.IsObserver)
            {
                Target.Name = _battleLogic.DefenderMember.Name;
                Target.Rating = _battleLogic.DefenderMember.Rating.ToString();
            }
            else if (_battleLogic.IsDefender)
            {
                Target.Name = _battleLogic.AttackerMember.Name;
                Target.Rating = _battleLogic.AttackerMember.Rating.ToString();
            }

            // The clan follows the same choice of side. A member without a clan, or no role at
            // all, gives the no-clan text and a null gerb.
            if ((_battleLogic.IsObserver || _battleLogic.IsAttacker) && _battleLogic.DefenderMember.HasClan)
            {
                Target.ClanName = _battleLogic.DefenderMember.ClanInfo.Name;
                Target.ClanGerb = _gerbManager.GetGerb(_battleLogic.DefenderMember.ClanInfo.Icon);
            }
            else if (_battleLogic.IsDefender && _battleLogic.AttackerMember.HasClan)
            {
                Target.ClanName = _battleLogic.AttackerMember.ClanInfo.Name;
                Target.ClanGerb = _gerbManager.GetGerb(_battleLogic.AttackerMember.ClanInfo.Icon);
            }
            else
            {
                Target.ClanName = _localizationManager.Get("no_clan");

                Target.ClanGerb = null;
            }

            Target.ReplayFightText = _localizationManager.Get("repeat_again");
            Target.CloseReplayButtonText = _localizationManager.Get(UIText.Close);

            // Also draws the speed label, so the first pass in Mediate shows it.
            UpdateMultiply();
        }

        private void TargetOnRight()
        {
            // The replay steps through its own list of multipliers, and the label is redrawn
            // afterwards.
            _battleLogic.Replay.NextTimeMultiplier();

            UpdateMultiply();
        }

        private void TargetOnLeft()
        {
            _battleLogic.Replay.PrevTimeMultiplier();

            UpdateMultiply();
        }

        /// <summary>
        /// A multiplier of 2 is shown as "x2", using the value's own ToString.
        /// </summary>
        private void UpdateMultiply()
        {
            Target.Multiply = "x" + _battleLogic.Replay.TimeMultiplier;
        }

        private void FightLogicOnFightStep(int step)
        {
            // The same timer rule as the defense HUD: NaN or a value that is not positive hides
            // the timer.
            Target.TimeEnabled = !float.IsNaN(_battleLogic.BattleRemainingTime) && _battleLogic.BattleRemainingTime > 0;
            Target.Time = _timeFormat.BuildFormat(_battleLogic.BattleRemainingTime, false, true, true, true, true);
        }

        private void TargetOnClose()
        {
            // Loads and selects the player's own location, passing false.
            _locationModel.LoadAndSelectSelfLocation(false);
        }

        private void TagredOnReplay()
        {
            // Restarts the replay through the battle's replay object.
            _battleLogic.Replay.Replay();
        }

        private void OnFightEnd()
        {
            Target.ReplayProcessContainer.gameObject.SetActive(false);
            // At fight end the playing panel is always hidden. The finished panel with the replay
            // and close buttons appears only when IsReplay is true.
            Target.ReplayContainer.gameObject.SetActive(_battleLogic.IsReplay);
        }

        public void Dispose()
        {
        }
    }
}
