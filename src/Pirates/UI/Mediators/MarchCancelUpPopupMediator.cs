/*
 * Drives a popup that offers an item for cancelling one of the user's marches. On show it builds a
 * MarchModel for the window data's march id, fills it through a freshly injected CampaignLogic,
 * and hands it to the view together with the item offer. While the popup is shown, timer ticks and
 * march-change events refresh the model. The popup closes itself once the march has used its full
 * duration or has turned back. Both view buttons ask the march manager to cancel the march.
 */
using System.Linq;
using Common.Data;
using Map;
using Pirates.Managers;
using Pirates.UI.Model;
using Pirates.UI.Models;
using Pirates.UI.Views;
using Pirates.UI.Windows;
using Types;

namespace Pirates.UI.Mediators
{
    public sealed class MarchCancelUpPopupMediator : LocalizedWindowMediator<MarchCancelUpPopupView>
    {
        [Injection.Inject]
        private MapUserMarchManager _mapUserMarchManager;
        [Injection.Inject]
        private global::Managers.ITimer _timer;
        [Injection.Inject]
        private Injection.IInjector _injector;
        [Injection.Inject]
        private global::Managers.ActionManager _actionManager;
        [Injection.Inject]
        private ThingsManager _thingsManager;
        [Injection.Inject]
        private global::Records.ItemsMap _itemsMap;
        [Injection.Inject]
        private global::Utilities.ISpriteManager _spriteManager;
        
        /// <summary>
        /// Created and injected in Mediate, so it is ready before ShowStart uses it.
        /// </summary>
        private CampaignLogic _logic;
        /// <summary>
        /// Rebuilt on every ShowStart for the current march id; the tick, change and click handlers
        /// all read it.
        /// </summary>
        private MarchModel _model;

        public MarchCancelUpPopupWindowData WindowData
        {
            get { return Data as MarchCancelUpPopupWindowData; }
        }
        
        private MarchCancelThingModel GetThing()
        {
            var thing = new MarchCancelThingModel();
            
            // Assault marches look for assault-cancel items; every other march type uses ordinary
            // cancel items.
            var actionType = _model.Type == MarchType.Assault ? ItemActionType.CancelAssaultMarch : ItemActionType.CancelMarch;
            var itemLevelCountsUser = _thingsManager.GetUserItemsByActionType(actionType);
            var itemLevelCountsShop = _thingsManager.GetShopItemsByActionType(actionType);
            // Only the first shop entry supplies the price, description and icon, so the shop list
            // must hold at least one item for this action type.
            var itemInfo = _itemsMap.GetItemByIdAndLevel(
                itemLevelCountsShop[0].id, 
                itemLevelCountsShop[0].level);
            
            thing.Price = _thingsManager.GetPrice(itemInfo.id, itemInfo.level);
            thing.Description = _localizationManager.Get(itemInfo.description);
            thing.Icon = _spriteManager.GetSprite(itemInfo.icon);
            // The owned count is summed over every level the user holds, e.g. 2 at level 1 plus 3
            // at level 2 shows 5.
            thing.Count = itemLevelCountsUser.Sum(temp => temp.count);
            // Refers to a single unit of the shop item.
            thing.Item = new ItemLevelCount(itemInfo.id, itemInfo.level, 1);
            
            return thing;
        }
        
        public override void Mediate(object value)
        {
            base.Mediate(value);
            _logic = new CampaignLogic();
            // Fills the logic's Inject fields; without this step its localization, sprite and
            // time-format members stay unset.
            _injector.Inject(_logic);
            Target.ON_BUYED_CLICK += OnBuyedClick;
            Target.ON_APPLIED_CLICK += OnAppliedClick;
        }

        public override void UnMediate()
        {
            base.UnMediate();
            Target.ON_BUYED_CLICK -= OnBuyedClick;
            Target.ON_APPLIED_CLICK -= OnAppliedClick;
        }
        
        public override void ShowStart()
        {
            base.ShowStart();
            _model = new MarchModel(WindowData.MarchId);
            
            // UpdateMarch sets the texts, sprites, troops and initial progress before the view
            // receives the model.
            _logic.UpdateMarch(_model, _mapUserMarchManager.Marches.GetMarch(WindowData.MarchId));
            Target.SetData(_model, GetThing());

            // Subscribed only after the model exists, because both handlers read it; HideStart
            // removes both subscriptions.
            _timer.TICK += OnMarchTimerTick;
            _mapUserMarchManager.Marches.MARCH_CHANGED += OnMarchChanged;
        }

        public override void HideStart()
        {
            base.HideStart();
            _mapUserMarchManager.Marches.MARCH_CHANGED -= OnMarchChanged;
            _timer.TICK -= OnMarchTimerTick;
            // Drops the view's references to the model and the item offer while the popup is
            // hidden.
            Target.SetData(null, null);
        }

        private void OnMarchTimerTick()
        {
            _logic.UpdateMarchProgress(_model);
            
            ProcessCompletedMarch();
        }

        private void OnMarchChanged(MarchData data)
        {
            // The change event fires for any march, so events for other ids are ignored.
            if (!_model.Id.Equals(data.Id))
                return;
            
            _logic.UpdateMarch(_model, data);
            
            ProcessCompletedMarch();
        }

        private void ProcessCompletedMarch()
        {
            // The popup stays open while elapsed time is short of the duration and the march is
            // still outbound. For example, 20 of 30 seconds outbound keeps it open, while 30 of
            // 30, or any returned state, closes it.
            if (_model.MarchProgess.CurrentTime < _model.MarchInfo.DurationTime && !_model.IsReturned)
                return;
            
            Close(false);
        }
        
        private PathWindow CreatePoolMarchGarrisonPathWindow()
        {
            // Path handed to the cancel request: the March tab of the pool march garrison window.
            return new PathWindow(WindowId.POOL_MARCH_GARRISON, 
                  new PoolMarchGarrisonsWindowData(PoolMarchGarrisonsTab.March));
        }
        
        private void OnAppliedClick()
        {
            // Closes the popup before requesting the cancel; the buy handler sends the same
            // request without closing here.
            Close(false);
            _mapUserMarchManager.CancelMarch(_model.Id, CreatePoolMarchGarrisonPathWindow());
        }

        private void OnBuyedClick()
        {
            _mapUserMarchManager.CancelMarch(_model.Id, CreatePoolMarchGarrisonPathWindow());
        }
    }
}
