/*
 * Drives a details window for one of the user's marches or garrisons, chosen by the MarchId in the
 * window data. On show it looks the id up among marches first and then among garrisons. It builds
 * a matching details model through CampaignLogic, hands it to the view, and subscribes to timer,
 * change and map-march events, and on hide it drops all of those subscriptions. Ticks and change
 * events refresh the same model in place. A map update that moves the id between marches and
 * garrisons rebuilds everything by running HideStart and then ShowStart. View clicks become window
 * openings or queued actions.
 */
using System;
using System.Collections.Generic;
using Injection;
using Map;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Types;
using Pirates.UI.Items;
using Pirates.UI.Models;
using Pirates.UI.Views;
using Pirates.UI.Windows;
using Pirates.UI.WindowsData;
using Records;

namespace Pirates.UI.Mediators
{
    public sealed class MarchGarrisonsDetailsWindowMediator : LocalizedWindowMediator<MarchGarrisonsDetailsWindowView>
    {
        [Inject]
        private MapUserMarchManager _mapUserMarchManager;

        [Inject]
        private global::Managers.ITimer _timer;

        [Inject]
        private IInjector _injector;

        [Inject]
        private global::Managers.ActionManager _actionManager;

        [Inject]
        private INotificationManager _notificationManger;
        
        [Inject]
        private MapMarchManager _mapMarchManager;
        
        [Inject]
        private MapDepositRecordMap _depositRecordMap;

        [Inject]
        private MapGridManager _gridManager;
        
        /// <summary>
        /// Created and injected in Mediate, so ShowStart and every later refresh depend on Mediate
        /// having run first.
        /// </summary>
        private CampaignLogic _logic;
        /// <summary>
        /// Rebuilt on each ShowStart and null when the id was found in neither collection; handlers
        /// cast its MapCampaignModel to whichever type was chosen at that point.
        /// </summary>
        private WindowDetailsModel _model;

        private MarchGarrisonsDetailsWindowData WindowData
        {
            get { return Data as MarchGarrisonsDetailsWindowData; }
        }

        public override void Mediate(object value)
        {
            base.Mediate(value);

            _logic = new CampaignLogic();
            _injector.Inject(_logic);

            Target.ON_MARCH_INFO_CLICK += OnMarchInfoClick;
            Target.ON_MARCH_ACCELERATE_CLICK += OnMarchAccelerateClick;
            Target.ON_MARCH_CANCEL_CLICK += OnMarchCancelClick;
            Target.ON_GARRISON_CANCEL_CLICK += OnGarrisonCancelClick;
            
            Target.ON_COORDINATES_CLICK += OnCoordinatesClick;
            
            Target.ON_HERO_CLICK += OnHeroClick;
        }

        public override void UnMediate()
        {
            base.UnMediate();

            Target.ON_MARCH_INFO_CLICK -= OnMarchInfoClick;
            Target.ON_MARCH_ACCELERATE_CLICK -= OnMarchAccelerateClick;
            Target.ON_MARCH_CANCEL_CLICK -= OnMarchCancelClick;
            Target.ON_GARRISON_CANCEL_CLICK -= OnGarrisonCancelClick;
            
            Target.ON_COORDINATES_CLICK -= OnCoordinatesClick;
            
            Target.ON_HERO_CLICK -= OnHeroClick;
        }

        public override void ShowStart()
        {
            base.ShowStart();

            _model = GetData();
            Target.Model = _model;

            // The view receives the null model first, then the window closes before any timer or
            // event subscription is made.
            if (_model == null)
            {
                Close(false);
                return;
            }

            var title = ((_model.MapCampaignModel is MarchModel) ? "march_detail" : "garrison_detail");
            Target.TitleLabel = _localizationManager.Get(title);

            // Marches always tick on the timer, but a garrison is hooked to the timer only if it
            // has progress when the window is shown, because the check runs once per show.
            if (_model.MapCampaignModel is MarchModel)
            {
                _timer.TICK += OnMarchTimerTick;
                _mapUserMarchManager.Marches.MARCH_CHANGED += OnMarchChanged;
            }
            else
            {
                if ((_model.MapCampaignModel as GarrisonModel).GarrisonProgress.HasProgress)
                {
                    _timer.TICK += OnGarrisonTimerTick;
                }
                _mapUserMarchManager.Garrisons.GARRISON_CHANGED += OnGarrisonChanged;
            }

            _mapMarchManager.User.UPDATE += MapMarchManagerOnUpdate;
            _mapMarchManager.User.REMOVE += OnMarchRemove;
        }

        public override void HideStart()
        {
            base.HideStart();

            // Both the march and garrison handlers are removed whatever the model type, which
            // covers whichever set ShowStart added, including when MapMarchManagerOnUpdate calls
            // this before a rebuild.
            _mapUserMarchManager.Marches.MARCH_CHANGED -= OnMarchChanged;
            _mapUserMarchManager.Garrisons.GARRISON_CHANGED -= OnGarrisonChanged;

            _timer.TICK -= OnMarchTimerTick;
            _timer.TICK -= OnGarrisonTimerTick;

            _mapMarchManager.User.UPDATE -= MapMarchManagerOnUpdate;
            _mapMarchManager.User.REMOVE -= OnMarchRemove;
        }

        private WindowDetailsModel GetData()
        {
            // If the id exists in both collections the march wins, since marchData is tested first
            // in the return below.
            MarchData marchData = _mapUserMarchManager.Marches.GetMarch(WindowData.MarchId);
            MapCampaignData garrisonData = _mapUserMarchManager.Garrisons.GetMarch(WindowData.MarchId);
            if (marchData == null && garrisonData == null)
            {
                return null;
            }

            return (marchData != null) ? GetMarchData(marchData) : GetGarrisonData(garrisonData);
        }

        private WindowDetailsModel GetMarchData(MarchData marchData)
        {
            MarchModel march = new MarchModel(marchData.Id);
            _logic.UpdateMarch(march, marchData);

            MarchWindowDetailsModel windowDetailsModel = new MarchWindowDetailsModel(march);
            // The info flag is fixed here at build time; OnMarchChanged recomputes it, and
            // OnMarchTimerTick can only clear it.
            windowDetailsModel.IsShowInfoButton = IsAcceptToShowMarchInfo(windowDetailsModel.March);

            return windowDetailsModel;
        }

        /// <summary>
        /// Maps each march type to its info action and is rebuilt on every call. OnMarchInfoClick
        /// reads it with the indexer, so a click needs the march's type to be one of these eight
        /// keys.
        /// </summary>
        private Dictionary<MarchType, Func<MarchModel, bool>> GetInfoMap()
        {
            return new Dictionary<MarchType, Func<MarchModel, bool>>
            {
                { MarchType.Fight, ShowInfoUser },
                { MarchType.Scouting, ShowInfoUser },
                { MarchType.DefenceUnits, ShowInfoUser },
                { MarchType.Resources, ShowInfoUser },
                { MarchType.AttackUnits, ShowInfoUser },
                { MarchType.Assault, ShowInfoUser },
                { MarchType.Npc, ShowNpcInfo },
                { MarchType.Deposit, ShowDepositInfo },
            };
        }

        private WindowDetailsModel GetGarrisonData(MapCampaignData garrisonData)
        {
            GarrisonModel garrison = new GarrisonModel(garrisonData.Id);
            _logic.UpdateGarrison(garrison, garrisonData);

            GarrisonWindowDetailsModel windowDetailsModel = new GarrisonWindowDetailsModel(garrison);

            return windowDetailsModel;
        }

        private void OnMarchRemove(int id)
        {
            // Only removal of this window's own id closes it; other marches are ignored.
            if (!id.Equals(WindowData.MarchId))
            {
                return;
            }
            
            Close(false);
        }

        private void MapMarchManagerOnUpdate(int id)
        {
            if (!id.Equals(WindowData.MarchId))
            {
                return;
            }

            var changedState = false;
            var marchData = _mapUserMarchManager.Marches.GetMarch(WindowData.MarchId);
            var garrisonData = _mapUserMarchManager.Garrisons.GetMarch(WindowData.MarchId);
            // The id vanished from both collections, so there is nothing left to show.
            if (marchData == null && garrisonData == null)
            {
                Close(false);
                return;
            }

            // A switch means the id now lives in the other collection from the one the model was
            // built from. For example, a window built on a MarchModel whose id now appears among
            // garrisons is rebuilt: HideStart unsubscribes, then ShowStart rebuilds the model and
            // title and subscribes again.
            if ((_model.MapCampaignModel is MarchModel) && garrisonData != null)
            {
                changedState = true;
            }
            else if (!(_model.MapCampaignModel is MarchModel) && marchData != null)
            {
                changedState = true;
            }

            if (changedState)
            {
                HideStart();
                ShowStart();
            }
        }

        private void OnMarchTimerTick()
        {
            MarchModel model = _model.MapCampaignModel as MarchModel;
            _logic.UpdateMarchProgress(model);

            // Only clears the flag. Once a returned march stops qualifying, the button is hidden
            // and the view notified; setting it back to true happens only in OnMarchChanged.
            if (model.IsReturned && (_model as MarchWindowDetailsModel).IsShowInfoButton && !IsAcceptToShowMarchInfo(model))
            {
                (_model as MarchWindowDetailsModel).IsShowInfoButton = false;
                _model.SetChanged();
            }
        }

        private void OnGarrisonTimerTick()
        {
            _logic.UpdateGarrisonProgress(_model.MapCampaignModel as GarrisonModel);
        }

        private void OnMarchChanged(MarchData data)
        {
            MarchModel model = _model.MapCampaignModel as MarchModel;
            // Change events arrive for every march, so anything not matching this window's march
            // is skipped.
            if (!model.Id.Equals(data.Id))
            {
                return;
            }

            _logic.UpdateMarch(model, data);
            
            (_model as MarchWindowDetailsModel).IsShowInfoButton = IsAcceptToShowMarchInfo(model);

            _model.SetChanged();
        }

        private void OnGarrisonChanged(MapCampaignData data)
        {
            GarrisonModel model = _model.MapCampaignModel as GarrisonModel;
            if (!model.Id.Equals(data.Id))
            {
                return;
            }

            _logic.UpdateGarrison(model, data);
            _model.SetChanged();
        }

        /// <summary>
        /// Deposit marches fetch resourceId from the deposit record keyed by EnemyUserId. A deposit
        /// march still out shows info only when that value is 1, and any other march still out
        /// always shows. Once returned, an Npc march needs a MapNpc on its target cell with hp
        /// above 0. A deposit march needs resourceId 1 and a MapDeposit with resourcesLeft above 0,
        /// and other types show. Example: a returned Npc march whose cell holds a MapNpc with hp 0
        /// gives false.
        /// </summary>
        private bool IsAcceptToShowMarchInfo(MarchModel march)
        {
            int? type = null;
            if (march.Type == MarchType.Deposit)
            {
                type = _depositRecordMap.Get(march.MarchInfo.EnemyUserId).resourceId;
            }

            if (!march.IsReturned)
            {
                return (march.Type != MarchType.Deposit || type == 1);
            }
            
            if (march.Type == MarchType.Npc)
            {
                var value = TryToReceiveMapData<MapNpc>(march.MarchInfo.ServerId, march.MarchInfo.Coordinates);
                return (value != null && value.hp > 0);
            }

            if (march.Type == MarchType.Deposit)
            {
                var value = TryToReceiveMapData<MapDeposit>(march.MarchInfo.ServerId, march.MarchInfo.Coordinates);
                return (type == 1 && value != null && value.resourcesLeft > 0);
            }

            return true;
        }

        /// <summary>
        /// Looks up the cell at the coordinates on the given server's grid. It returns the cell's
        /// data only when that data is a T; a missing cell or data of another type gives null.
        /// </summary>
        private T TryToReceiveMapData<T>(int serverId, Point coordinates) where T : MapData
        {
            MapCell mapCell = _gridManager.Get(serverId).Get(coordinates);
            return (mapCell != null ? mapCell.Data as T : null);
        }

        private void OnHeroClick()
        {
            _windowManager.Open(true, WindowId.HERO_WINDOW, null);
        }

        private void OnCoordinatesClick(Point point)
        {
            _actionManager.AddAction(new ActionGotoMapCoordinates(point));
        }

        private bool ShowNpcInfo(MarchModel model)
        {
            _windowManager.Open(true, WindowId.MAP_NPC_INFO, new MapNpcInfoWindowData(model.MarchInfo.Coordinates, model.MarchInfo.ServerId));
            return true;
        }

        private bool ShowDepositInfo(MarchModel model)
        {
            _windowManager.Open(true, WindowId.MAP_DEPOSIT_ABOUT, null);
            return true;
        }

        private bool ShowInfoUser(MarchModel model)
        {
            _actionManager.AddAction(new ActionOpenPlayerInfo(model.MarchInfo.EnemyUserId));
            return true;
        }

        private void OnMarchInfoClick(MarchModel model)
        {
            GetInfoMap()[model.Type].Invoke(model);
        }

        private void OnMarchAccelerateClick(MarchModel model)
        {
            // The injected MarchProgressLogic for this march's info is queued inside an
            // AccelerationAction, together with this window's Data and Id.
            MarchProgressLogic marchProgressLogic = new MarchProgressLogic(model.MarchInfo, false);
            _injector.Inject(marchProgressLogic);
            _actionManager.AddAction(new AccelerationAction(model.Id, GameObjectType.March, GameActionType.Undefined, marchProgressLogic, Data, (int) Id));
        }

        private void OnMarchCancelClick(MarchModel model)
        {
            // Cancelling a march opens the MARCH_CANCEL window with the march id, whereas
            // OnGarrisonCancelClick queues ActionGarrisonCancel directly.
            _windowManager.Open(WindowId.MARCH_CANCEL, new MarchCancelUpPopupWindowData(model.Id));
        }

        private void OnGarrisonCancelClick(GarrisonModel model)
        {
            _actionManager.AddAction(new ActionGarrisonCancel(model.Id, null));
        }
    }
}
