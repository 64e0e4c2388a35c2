/*
 * Connects the enemy march details window to the live enemy march list and the action queue.
 * Mediate creates and injects a CampaignLogic and subscribes to the view's click events. ShowStart
 * refreshes the window's march model from the manager and hands the view a details model with a
 * localized warning. While shown, timer ticks advance march progress and change notices re-read
 * the march, closing the window if it disappeared. HideStart undoes those subscriptions and clears
 * the view, and view clicks become queued actions.
 */
using Core;
using Injection;
using Map;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Types;
using Pirates.UI.Models;
using Pirates.UI.Views;
using Pirates.UI.Windows;
using Pirates.UI.WindowsData;

namespace Pirates.UI.Mediators
{
    public sealed class EnemyMarchDetailsWindowMediator : LocalizedWindowMediator<EnemyMarchDetailsWindowView>
    {
        [Inject]
        private MapUserMarchManager _mapUserMarchManager;

        [Inject]
        private global::Managers.ITimer _timer;

        [Inject]
        private IInjector _injector;

        [Inject]
        private global::Managers.ActionManager _actionManager;

        /// <summary>
        /// A new instance is created on every Mediate and injected there, so its dependencies are
        /// set before ShowStart or a tick uses it.
        /// </summary>
        private CampaignLogic _logic;

        private EnemyMarchDetailsWindowData WindowData
        {
            get { return Data as EnemyMarchDetailsWindowData; }
        }

        public override void Mediate(object value)
        {
            base.Mediate(value);

            _logic = new CampaignLogic();
            // Injection must happen before ShowStart calls UpdateMarch; an uninjected logic would
            // run with unset dependencies.
            _injector.Inject(_logic);

            Target.ON_INFO_CLICK += OnInfoClick;
            Target.ON_COORDINATES_CLICK += OnCoordinatesClick;
            Target.ON_MOVETO_UPGRADE_CLICK += OnMovetoUpgradeClick;
            Target.ON_HERO_CLICK += OnHeroClick;
            Target.ON_TROOP_INFO_CLICK += OnTroopInfoClick;
        }

        public override void UnMediate()
        {
            base.UnMediate();

            Target.ON_INFO_CLICK -= OnInfoClick;
            Target.ON_COORDINATES_CLICK -= OnCoordinatesClick;
            Target.ON_MOVETO_UPGRADE_CLICK -= OnMovetoUpgradeClick;
            Target.ON_HERO_CLICK -= OnHeroClick;
            Target.ON_TROOP_INFO_CLICK -= OnTroopInfoClick;
        }

        public override void ShowStart()
        {
            base.ShowStart();

            // Looks the march up by the window model's id and lets the logic bring that model up
            // to date before the details model wraps it.
            var march = _mapUserMarchManager.EnemyMarches.GetMarch(WindowData.Model.Id);
            _logic.UpdateMarch(WindowData.Model, march);

            Target.Model = GetData();

            // Both subscriptions made here are removed in HideStart, so a hidden window stops
            // reacting to ticks and march changes.
            _timer.TICK += OnMarchTimerTick;

            _mapUserMarchManager.EnemyMarches.MARCH_CHANGED += OnMarchChanged;
        }

        public override void HideStart()
        {
            base.HideStart();

            _mapUserMarchManager.EnemyMarches.MARCH_CHANGED -= OnMarchChanged;

            // A null model makes the view reset its scroll and release its pooled marcher items.
            Target.Model = null;

            _timer.TICK -= OnMarchTimerTick;
        }

        private EnemyMarchDetailsModel GetData()
        {
            var model = new EnemyMarchDetailsModel(WindowData.Model);

            // The field first holds a localization key, chosen by the HeroBonuses flag, and is
            // then overwritten with the translated text.
            model.ConditionUpgradeWarningText = model.March.AccessLevel.HasFlag(EnemyMarchDetailType.HeroBonuses) ? "enemy_march_hint_4" : "enemy_march_hint";
            model.ConditionUpgradeWarningText = _localizationManager.Get(model.ConditionUpgradeWarningText);

            return model;
        }

        private void OnMarchTimerTick()
        {
            _logic.UpdateMarchProgress(WindowData.Model);
        }

        private void OnMarchChanged(int marchId)
        {
            // The manager raises this for every enemy march, so ids other than the shown one are
            // ignored.
            if (!WindowData.Model.Id.Equals(marchId))
            {
                return;
            }

            var march = _mapUserMarchManager.EnemyMarches.GetMarch(marchId);
            // A null lookup means the march no longer exists in the manager, so the window closes
            // instead of updating.
            if (march == null)
            {
                Close(false);
                return;
            }

            _logic.UpdateMarch(WindowData.Model, march);
        }

        private void OnMovetoUpgradeClick()
        {
            // The upgrade hint button routes the player to the Marquee building's info.
            _actionManager.AddAction(new ActionOpenBuildingInfo(BuildingType.Marquee));
        }

        private void OnCoordinatesClick(Point point)
        {
            _actionManager.AddAction(new ActionGotoMapCoordinates(point));
        }

        private void OnInfoClick(int userId)
        {
            _actionManager.AddAction(new ActionOpenPlayerInfo(userId));
        }

        private void OnTroopInfoClick(TroopModel troopModel)
        {
            MVC.Log.NotImplementedException();
        }

        private void OnHeroClick(int userId)
        {
            // Same player info action as the info click, but opened on the Hero tab.
            _actionManager.AddAction(new ActionOpenPlayerInfo(userId, PlayerInfoTab.Hero));
        }
    }
}
