/*
 * Mediator that fills the daily reward popup from the gifts manager and claims the reward when the
 * view's button is pressed. ShowStart builds a fresh DailyRewardUpPopupModel from GetDailyData and
 * hands it to the view. The button handler is subscribed in Mediate and removed in UnMediate; it
 * calls UseDailyData and then closes the window.
 */
using Net.Summary;
using Pirates.Managers;
using Pirates.UI.Models;
using Pirates.UI.Views;
using Utilities;

namespace Pirates.UI.Mediators
{
    public sealed class DailyRewardUpPopupMediator : LocalizedWindowMediator<DailyRewardUpPopupView>
    {
        [Injection.Inject]
        private ISpriteManager _spriteManager;
        
        [Injection.Inject]
        private GiftsManager _giftsManager;

        private DailyRewardUpPopupModel _model;
        
        public override void Mediate(object value)
        {
            base.Mediate(value);
            Target.BTN_GET_REWARD_CLICK += OnBtnGetRewardClicked;
        }

        public override void UnMediate()
        {
            base.UnMediate();
            Target.BTN_GET_REWARD_CLICK -= OnBtnGetRewardClicked;
        }
        
        public override void ShowStart()
        {
            base.ShowStart();
            // A new model is built on every show, so daily data that changed since the last
            // opening is picked up.
            _model = GetModel();
            Target.Model = _model;
        }

        private DailyRewardUpPopupModel GetModel()
        {
            var data = _giftsManager.GetDailyData();
            var model = new DailyRewardUpPopupModel();

            // The header joins three parts with single spaces: the localized prefix, the day
            // number and the localized suffix.
            model.RewardHeaderName = string.Format("{0} {1} {2}", _localizationManager.Get("daily_reward_day"), data.day, _localizationManager.Get("day"));
            var itemPoints = new ItemDailyRewardModel();
            itemPoints.CountName = global::Utilities.TextsUtilites.GetCountableText(data.points);
            itemPoints.Icon = _spriteManager.GetSprite("item_7");
            
            var itemCrystal = new ItemDailyRewardModel();
            itemCrystal.CountName = global::Utilities.TextsUtilites.GetCountableText(data.crystals);
            itemCrystal.Icon = _spriteManager.GetSprite("crystal_06");
            
            // Points are added before crystals, so the view's grid lists the points entry first.
            model.GridRewards.Add(itemPoints);
            model.GridRewards.Add(itemCrystal);
            
            return model;
        }
        
        private void OnBtnGetRewardClicked()
        {
            // The reward is claimed before Close runs, so the claim happens even though the window
            // is dismissed right after.
            _giftsManager.UseDailyData();
            Close(false);
        }
    }
}
