/*
 * Fills the bonuses tab with the unit buffs currently reported by the buff manager. Each Show
 * clears the container, which pools the previous group and row views, and then rebuilds it.
 * Training speed buffs are summed into one header line. Attack, defense, health and training cost
 * buffs each get a titled group that lists every buff by name and percentage. Running totals
 * decide whether the scroll list and the "no buffs" notice appear, and the notice text is
 * localized only when the language has changed since the last Show.
 */
using Injection;
using Pirates.Managers;
using Pirates.Records;
using Pirates.Types;
using Pirates.UI.Views;
using System.Collections.Generic;

namespace Pirates.UI.Mediators
{
    public class SelectForCreateBonusMediator
    {
        #region Injections
        [Inject]
        private BuffManager _buffManager;
        [Inject]
        private LocalizationManager _localizationManager;
        #endregion

        #region Private variables
        private SelectForCreateBonusContainerView _view;
        private List<BonusGroupContainerView> _groupList;
        private string _currentLanguage;
        /// <summary>
        /// Both totals are reset at the start of each SetData. _totalBuffCount includes training
        /// speed buffs, while _totalBuffCountForScroll counts only buffs placed in scrollable
        /// groups.
        /// </summary>
        private int _totalBuffCount = 0;
        private int _totalBuffCountForScroll = 0;
        #endregion
    
        public void Mediate(SelectForCreateBonusContainerView view) 
        {
            _view = view;
        }

        public void Unmediate()
        {
            _view = null;
        }

        public void Show()
        {
            _view.Clear();
            // Clear has to come first because groups are appended with AddItem; without it, the
            // groups from the previous Show would still be listed.
            SetData();

            // _currentLanguage begins as null, so the first Show localizes for any non-null
            // language.
            if(_currentLanguage != _localizationManager.Language)
            {
                _currentLanguage = _localizationManager.Language;
                Localize();
            }
        }

        public void Hide()
        {
            
        }

        private void SetData()
        {
            _totalBuffCount = 0;
            _totalBuffCountForScroll = 0;

            TrainingSpeedBuffs();
            AddAttackBuffs();
            AddProtectionBuffs();
            AddHealthBuffs();
            AddProductionSpeedBuffs();

            // The scroll list shows only when a grouped buff exists. Training speed buffs alone
            // show the header but leave the scroll list hidden, and with no buffs of any kind the
            // notice appears.
            _view.SetScrollContainerActive(_totalBuffCountForScroll > 0);
            _view.SetNoBuffContainerVisible(_totalBuffCount <= 0);
        }

        /// <summary>
        /// Means the training speed
        /// </summary>
        private void TrainingSpeedBuffs()
        {
            var overallSpeedList = _buffManager.GetBuffRecords (GameObjectType.Unit, GameActionType.Produce, BuffType.Speed);      
            _view.SetTrainingSpeedContainerVisible(overallSpeedList.Count > 0 ? true : false);
            _totalBuffCount += overallSpeedList.Count;

            if(overallSpeedList.Count > 0)
            {
                // The header shows the sum of all training speed buff values: buffs of 10 and 5
                // produce "+15%".
                var value = 0f;
                foreach (BuffRecord var in overallSpeedList)
                {
                    value += var.value;
                }

                _view.SetTrainingSpeedText(_localizationManager.Get("training_speed") + " +" + value + "%");
            }
        }

        /// <summary>
        /// This covers all the attack buffs
        /// </summary>
        private void AddAttackBuffs()
        {
            // Attack, protection and health buffs are queried with GameActionType.Undefined, while
            // the speed and cost buffs use GameActionType.Produce.
            var activeBuffs = _buffManager.GetBuffRecords(GameObjectType.Unit, GameActionType.Undefined, BuffType.DamageBuff);
            _totalBuffCount += activeBuffs.Count;
            _totalBuffCountForScroll += activeBuffs.Count;

            if(activeBuffs.Count > 0)
            {
                var container =  _view.AddItem();
                container.SetTitle(_localizationManager.Get(UIText.Attack));
                SetBuffsToGroup(container, activeBuffs);
            }
        }

        /// <summary>
        /// This covers all the protection buffs
        /// </summary>
        private void AddProtectionBuffs()
        {
            var activeBuffs = _buffManager.GetBuffRecords(GameObjectType.Unit, GameActionType.Undefined, BuffType.ArmorBuff);
            _totalBuffCount += activeBuffs.Count;
            _totalBuffCountForScroll += activeBuffs.Count;

            if(activeBuffs.Count > 0)
            {
                var container = _view.AddItem();
                container.SetTitle(_localizationManager.Get(UIText.Defense));
                SetBuffsToGroup(container, activeBuffs);
            }
        }

        /// <summary>
        /// This covers all the health buffs
        /// </summary>
        private void AddHealthBuffs()
        {
            var activeBuffs = _buffManager.GetBuffRecords(GameObjectType.Unit, GameActionType.Undefined, BuffType.HpBuff);
            _totalBuffCount += activeBuffs.Count;
            _totalBuffCountForScroll += activeBuffs.Count;

            if(activeBuffs.Count > 0)
            {
                var container = _view.AddItem();
                container.SetTitle(_localizationManager.Get("hp"));
                SetBuffsToGroup(container, activeBuffs);
            }
        }

        /// <summary>
        /// This covers the training cost buffs
        /// </summary>
        private void AddProductionSpeedBuffs()
        {
            var activeBuffs = _buffManager.GetBuffRecords(GameObjectType.Unit, GameActionType.Produce, BuffType.Cost);
            _totalBuffCount += activeBuffs.Count;
            _totalBuffCountForScroll += activeBuffs.Count;

            if(activeBuffs.Count > 0)
            {
                var container = _view.AddItem();
                container.SetTitle(_localizationManager.Get("training_cost"));
                SetBuffsToGroup(container,activeBuffs);
            }
        }
    
        /// <summary>
        /// Adds one row per buff to the group, in the order the buff manager returned them.
        /// </summary>
        private void SetBuffsToGroup(BonusGroupContainerView containerView, List<BuffRecord> activeBuffs)
        {
            foreach (BuffRecord var in activeBuffs)
            {
                var itemView = containerView.AddItem();
                itemView.SetBonusName(_localizationManager.Get(var.name));
                // Positive values get a leading plus: 5 becomes "+5%", while -5 stays "-5%" and 0
                // shows as "0%".
                itemView.SetBonusValue(var.value > 0 ? "+" + var.value + "%" : var.value + "%");
            }
        }

        private void Localize()
        {
            _view.SetNoBuffText(_localizationManager.Get(UIText.NOT_AVAILABLE));
        }
    }
}
