/*
 * Drives the upgrade window for one card bonus. When the window is shown, it reads the card id, an
 * optional navigation path and a category from the window data, then builds the whole view. The
 * view is built from card and buff records, the validation manager's requirements for the next
 * level, and the research state held by the location's ResearchCardLogic. Research events (add,
 * tick, complete, cancel, accelerate) and base-attack changes either rebuild the view or patch
 * parts of it. Button clicks become queued actions, clan-help requests or confirmation windows.
 * View events are wired in Mediate/UnMediate, and research events in ShowStart/HideStart, so each
 * pair must stay symmetric.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Data;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Records;
using Pirates.Types;
using Pirates.UI.Entity;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;
using Pirates.Utilities;
using UnityEngine;
using MVC;
using LocationModel = Locations.LocationModel;

namespace Pirates.UI.Mediators
{
    public class BonusUpgradeMediator : BaseWindowMediator<BonusUpgradeView>
    {
        #region Inejections

        /// <summary>
        /// Dependencies are filled by the injection framework and are never assigned in this class.
        /// </summary>
        [Injection.Inject] private global::Records.ItemsMap _itemsMap;
        [Injection.Inject] private ItemManager _itemManager;
        [Injection.Inject] private CardManager _cardManager;
        [Injection.Inject] private CardsRecordMap _cardsRecordMap;
        [Injection.Inject] private BuffRecordMap _buffRecordMap;
        [Injection.Inject] private LocalizationManager _localizationManager;
        [Injection.Inject] private BuffManager _buffManager;
        [Injection.Inject] private global::Utilities.ISpriteManager _spriteManager;
        [Injection.Inject] private ValidationManager _validationManager;
        [Injection.Inject] private BuildingRecordMap _buildingRecordMap;
        [Injection.Inject] private global::Managers.ActionManager _actionManager;
        [Injection.Inject] private LocationModel _locationModel;
        [Injection.Inject] private global::Records.Initialization.TimeForActionsRecordMap _timeForActionRecordMap;
        [Injection.Inject] private global::Net.ServerRequest _serverRequest;
        [Injection.Inject] private IWindowsManager _windowManager;
        [Injection.Inject] private TimeFormat _timeFormat;
        [Injection.Inject] private global::Managers.ActiveFightsManager _activeFightsManager;
        [Injection.Inject] private INotificationManager _notificationManager;

        #endregion

        #region Private fields  

        /// <summary>
        /// These are cached lazily by the properties below from _locationModel.Current and never
        /// reset here, so they stay bound to the location that was current on first access.
        /// </summary>
        private ResearchCardLogic _researchCardLogic;
        private Locations.Logics.LocationResearcherLogic _locationResearcherLogic;
        #endregion
        #region Private properties  
        
        private ResearchCardLogic ResearchCardLogic
        {
            get
            {
                // The first read fetches the logic from the current location; later reads reuse
                // the cached instance.
                if (_researchCardLogic == null)
                {
                    _researchCardLogic = _locationModel.Current.Get<ResearchCardLogic>();
                }
                return _researchCardLogic;
            }
        }
        
        private Locations.Logics.LocationResearcherLogic LocationResearcherLogic
        {
            get
            {
                if (_locationResearcherLogic == null)
                {
                    _locationResearcherLogic = _locationModel.Current.Get<Locations.Logics.LocationResearcherLogic>();
                }
                return _locationResearcherLogic;
            }
        }
        /// <summary>
        /// Returns the research component that ResearchCardLogic currently exposes, or null.
        /// OnUpgrade's confirmation uses its ObjectId to open that component's card.
        /// </summary>
        private IActionTimeComponent ResearchComponent
        {
            get
            {
                var researchComponent = ResearchCardLogic.Research;
                return researchComponent != null ? researchComponent : (IActionTimeComponent)null;
            }
        }
        
        /// <summary>
        /// This is the card on screen. OpenCard changes it when jumping to a prerequisite, and
        /// CardLogicOnComplete changes it when it pops back along Path.
        /// </summary>
        private int CardId { get; set; }
        /// <summary>
        /// ShowStart only assigns a non-empty category, so an empty one in the window data leaves
        /// the previous value in place. It is passed on to research, acceleration and building
        /// actions.
        /// </summary>
        private string Cathegory { get; set; }
        /// <summary>
        /// Navigation stack of (card id, required level) entries. The first entry is the opened
        /// card with level -1. OpenCard pushes prerequisites, Back pops, and completion pops an
        /// entry once its level is reached.
        /// </summary>
        private List<IdLevel> Path { get; set; }
        #endregion

        #region Window managment  

        /// <summary>
        /// Subscribes to the view's button events. UnMediate removes exactly the same handlers.
        /// </summary>
        public override void Mediate(object value)
        {
            base.Mediate(value);
            Target.INSTANT_UPGRADE += OnInstantUpgrade;
            Target.UPGRADE += OnUpgrade;
            Target.ADD_RESOURCE += OnAddResource;
            Target.REQUIRENMENT_CLICK += OnRequirementClick;
            Target.ACCELERATE += OnAccelerateClick;
            Target.CANCEL_UPGRADE += OnCancelUpgradeClick;
        }

        public override void UnMediate()
        {
            base.UnMediate();
            Target.INSTANT_UPGRADE -= OnInstantUpgrade;
            Target.UPGRADE -= OnUpgrade;
            Target.ADD_RESOURCE -= OnAddResource;
            Target.REQUIRENMENT_CLICK -= OnRequirementClick;
            Target.ACCELERATE -= OnAccelerateClick;
            Target.CANCEL_UPGRADE -= OnCancelUpgradeClick;
        }

        /// <summary>
        /// CardId and Path must be set before InitilizeView, because it reads CardId. Research
        /// events are subscribed only after that first build. Missing window data logs and returns
        /// before any subscription.
        /// </summary>
        public override void ShowStart()
        {
            base.ShowStart();

            var data = Data as BonusUpgradeWindowData;

            if (data == null)
            {
                Log.Exception(new NullReferenceException("BonusUpgradeWindowData is null"));
                return;
            }

            CardId = data.Id;

            if (data.Path == null)
            {
                // With no path given, the stack starts with just this card. Its level of -1 means
                // completion never pops it.
                Path =
                    new List<IdLevel>
                    {
                        new IdLevel(CardId, -1)
                    };
            }
            else
            {
                Path = data.Path;
            }
            if (!string.IsNullOrEmpty(data.Cathegory))
                Cathegory = data.Cathegory;

            InitilizeView();
            
            // From here on, research changes for CardId trigger rebuilds or progress updates.
            ResearchCardLogic.ADD += CardLogicOnAdd;
            ResearchCardLogic.TICK += ResearchCardLogicOnTick;
            ResearchCardLogic.COMPLETE += CardLogicOnComplete;
            ResearchCardLogic.CANCEL += CardLogicOnCancel;
            ResearchCardLogic.ACCELERATE_RESEARCH += ResearchCardLogicOnAccelerateResearch;
            _activeFightsManager.CHANGED += OnActiveFightsManagerChange;

            LinkUIKey(UILinkKey.BonusUpgradeView, Target);
        }

        /// <summary>
        /// Undoes ShowStart's subscriptions and UI link. Path may be the same list object that came
        /// in the window data, so Clear also empties that list.
        /// </summary>
        public override void HideStart()
        {
            base.HideStart();
            
            Path.Clear();
            Target.Dispose();

            ResearchCardLogic.ADD -= CardLogicOnAdd;
            ResearchCardLogic.TICK -= ResearchCardLogicOnTick;
            ResearchCardLogic.CANCEL -= CardLogicOnCancel;
            ResearchCardLogic.COMPLETE -= CardLogicOnComplete;
            ResearchCardLogic.ACCELERATE_RESEARCH -= ResearchCardLogicOnAccelerateResearch;
            _activeFightsManager.CHANGED -= OnActiveFightsManagerChange;

            UnlinkUIs();
        }

        /// <summary>
        /// After the base navigation, drops the newest Path entry. On an empty Path, LastOrDefault
        /// is null and nothing is removed.
        /// </summary>
        protected override void Back()
        {
            base.Back();
            var last = Path.LastOrDefault();
            if (last != null)
            {
                Path.Remove(last);
            }
        }

        #endregion

        /// <summary>
        /// Rebuilds every view field for CardId from records, validation results and the current
        /// research component. It runs on show, navigation, add, cancel, acceleration and
        /// completion, so it must stay idempotent.
        /// </summary>
        void InitilizeView()
        {
            var card = _cardsRecordMap.GetItemById(CardId);
            var level = _cardManager.GetLevelById(CardId);
            var maxLevel = card.MaxLevel;
            var can = Validate(card.id, level == maxLevel ? level : level + 1);
            var busy = _activeFightsManager.BaseUnderAttack;
            // An unlearned card (level 0) is named after its level-1 bonus.
            var bonusName = _buffRecordMap.GetBuffName(GameObjectType.Card, CardId, level > 0 ? level : 1);

            // Buffs are read at the current, next and max levels. GetBuff returns 0 of type VALUE
            // where no record exists, for example at level 0 or past the max.
            var buff = GetBuff(CardId, level);
            var nextBuff = GetBuff(CardId, level+1);
            var maxBuff = GetBuff(CardId, maxLevel);

            var requirementsEntity = GetResourceRequirementsEntity();
            var requirementsOtherEntity = GetOtherRequirementsEntity();
                
            var rewards = GetRewards(CardId);
            var currentRequirement = ResearchCardLogic.GetById(CardId);
            // With no active research, the remaining time and both progress values are 0. Elapsed
            // time is total minus remaining: total 600 and remaining 150 gives 450.
            var remainingTimeText = _timeFormat.BuildFormat(currentRequirement != null ? currentRequirement.RemainingTime : 0, false, true, true, true, true);
            var cuttrentTime = currentRequirement != null ? currentRequirement.TotalTime - currentRequirement.RemainingTime : 0f;
            var totalTime = currentRequirement != null ? currentRequirement.TotalTime : 0f;
                
            var instantPrice = GetInstantPrice;

            // Percent types get a "%" suffix. The next-level text is "+ " plus the absolute
            // difference computed in decimal: buff 5 and next 7.5 (PERCENT) gives "+ 2.5%".
            var buffValueStr = buff.BuffMathType == BuffMathType.PERCENT || buff.BuffMathType == BuffMathType.MULT_PERCENT ? buff.Buff + "%" : buff.Buff.ToString();
            var nextBuffValueStr = "+ " + (nextBuff.BuffMathType == BuffMathType.PERCENT || nextBuff.BuffMathType == BuffMathType.MULT_PERCENT ? Math.Abs((decimal)nextBuff.Buff - (decimal)buff.Buff) + "%" : Math.Abs((decimal)nextBuff.Buff - (decimal)buff.Buff).ToString());
            var buffLimit = Math.Abs(buff.Buff);
            var buffMaxLimit = Math.Abs(maxBuff.Buff);

            // A single-level card whose bonus is a plain value or zero is shown as a level counter
            // instead. For example, level 0 shows "0/1" with bar limit 0 of 1 and no next-level
            // text.
            if (maxLevel == 1)
            {
                if (maxBuff.BuffMathType == BuffMathType.VALUE || maxBuff.Buff.Equals(0))
                {
                    buffValueStr = level + "/" + maxLevel;
                    buffLimit = level;
                    nextBuffValueStr = string.Empty;
                    buffMaxLimit = maxLevel;
                }
            }

            // At max level there is no next increment to show.
            if (level == maxLevel)
              nextBuffValueStr = string.Empty;

            var researching = ResearchCardLogic.Contains(CardId);

            Target.TitleLabel = _localizationManager.Get(card.name);
            // At max level this shows the "upgraded" text. Otherwise it shows the upgrade title
            // followed by the target level, level + 1.
            Target.UpgradeResearchTitle = level == maxLevel ? _localizationManager.Get(UIText.SkillUpgraded) :  _localizationManager.Get(UIText.ResearchUpgrade) + " " + _localizationManager.Get(UIText.To_Lvl) + " " + (level + 1);
            Target.BonusName = _localizationManager.Get(bonusName);
            Target.SetBonusProgress(buffLimit, nextBuff.Buff, buffMaxLimit, buffValueStr, nextBuffValueStr);
            Target.BonusDescription = _localizationManager.Get(card.description);
            Target.Icon = _spriteManager.GetSprite(card.prefab);
            // The mini icon is shown only when the card record names one.
            Target.IconMini = string.IsNullOrEmpty(card.icon) ? null : _spriteManager.GetSprite(card.icon);
            Target.ShowIconMini = string.IsNullOrEmpty(card.icon) == false;
            Target.BonulLevelTitleText = _localizationManager.Get(UIText.Lvl);
            Target.BonulLevelValueText = level + "/" + maxLevel;

            // The resources block and its title appear only if the next level costs any resource.
            Target.ResoursesContainerEnabled = requirementsEntity.Count > 0;
            Target.ResearchRequirementsTitle = _localizationManager.Get(UIText.NeedForUpgrade);
            Target.RequirementsTitleEnable = requirementsEntity.Count > 0;
            Target.SetResourceRequirements(requirementsEntity);
            
            // Prerequisite rows are hidden once the card is at max level.
            Target.RequirementsContainerEnabled = !(level == maxLevel);
            Target.SetItemRequirements(requirementsOtherEntity);

            Target.AdditionalRewardEnabled = rewards.Count > 0;
            Target.AdditionalRewardTitle = _localizationManager.Get(UIText.AdditionalRewards);
            Target.SetRewars(rewards);

            // The upgrade-by-time and instant price block appears only when all card/building
            // prerequisites are met (GetOtherRequirementsEntity lists only unmet ones), nothing is
            // researching, and the card is not maxed.
            Target.TimePriceContainerEnabled = requirementsOtherEntity.Count == 0 && researching == false && level != maxLevel;
            // While the base is under attack the upgrade button is grayed; OnUpgrade also refuses
            // then.
            Target.UpgradeButtonGrayscaled = busy;
            Target.UpgradeButtonText = _localizationManager.Get(UIText.Upgrade);

            Target.UpgradeTimeTitle = _localizationManager.Get(UIText.UpgradeForResources);
            Target.UpgradeTimeText = _timeFormat.BuildFormat(ResearchCardLogic.GetTotalTime(CardId), false, true, true, true, true);
            
            Target.InstanceUpgradeTitle = _localizationManager.Get(UIText.UpgradeInstant);
            Target.InstantUpgradeButtonText = _localizationManager.Get(UIText.Instant);
            // GetInstantPrice runs a fresh instant validation on each read.
            Target.InstanceUpgradePrice = instantPrice.ToString();
            Target.InstanceUpgradeIconSprite = _spriteManager.GetSprite("icon_resource_crystal");

            Target.ShowResearchProgress = researching;
            Target.ResearchProgressTitle = _localizationManager.Get("research_upgrade_progress");
            // Progress runs from 0 to the total time, with elapsed time as the current value.
            Target.SetResearchProgress(0, totalTime, cuttrentTime, remainingTimeText);
            Target.AccelerateButtonText = _localizationManager.Get("acceleration");
            // The sprite and gray state follow the same three-way choice as OnAccelerateClick:
            // finish, clan help or paid acceleration.
            Target.AccelerateButtonSprite = _spriteManager.GetSprite(GetButtonSprite(currentRequirement));
            Target.AccelerateButtonGrayscaled = busy && IsAccelerateButton(currentRequirement);
            Target.CancelUpgradeButtonText = _localizationManager.Get(UIText.Cancel);
        }

        /// <summary>
        /// On a base-attack change only the two grayscale flags are refreshed, not the whole view.
        /// </summary>
        private void OnActiveFightsManagerChange()
        {
            var researchComponent = ResearchCardLogic.GetById(CardId);
            var busy = _activeFightsManager.BaseUnderAttack;
            Target.UpgradeButtonGrayscaled = busy;
            Target.AccelerateButtonGrayscaled = busy && IsAccelerateButton(researchComponent);
        }

        /// <summary>
        /// Rebuilds only when the accelerated research belongs to the card on screen.
        /// </summary>
        private void ResearchCardLogicOnAccelerateResearch(int id)
        {
            if (id == CardId)
                InitilizeView();
        }

        /// <summary>
        /// Upgrading is refused under attack. When LocationResearcherLogic has no free slot
        /// (Available &lt;= 0), a confirmation offers to open the card of the current research
        /// component instead. Otherwise a research action is queued with the resource requirements
        /// and the instant flag false.
        /// </summary>
        private void OnUpgrade()
        {
            if (_activeFightsManager.BaseUnderAttack)
            {
                _notificationManager.NotifyError("err_battle_on_base");
                return;
            }

            if (LocationResearcherLogic.Available <= 0)
            {
                var data = new ConfirmationWindowData
                {
                    Title = "upgrade_parallel_up",
                    Message = "upgrade_parallel",
                    OkButtonText = UIText.Move,
                    State = ConfirmationWindowData.ConfirmationState.YES_NO,
                    CallAction = () =>
                    {
                        if (ResearchComponent != null)
                        {
                            OpenCard(ResearchComponent.ObjectId);
                        }
                    }
                };

                _windowManager.Open(WindowId.CONFIRMATION_WINDOW, data);
                return;
            }

            _actionManager.AddAction(GetRequirements(false, RequirementType.Resource),
                new global::Pirates.Managers.ActionData.ActionResearchData(CardId, Cathegory, false));
        }

        /// <summary>
        /// Queues the same research action with the instant flag set, passing item requirements
        /// validated in instant mode; these hold the price shown by GetInstantPrice.
        /// </summary>
        private void OnInstantUpgrade()
        {
            var list = GetRequirements(true, RequirementType.Item);
            _actionManager.AddAction(list, new global::Pirates.Managers.ActionData.ActionResearchData(CardId, Cathegory, true));
        }
        
        /// <summary>
        /// When this window is part of an action chain and the chain's target card reaches its
        /// target level, the window goes back instead of rebuilding. Completions of other cards
        /// also fall through to a rebuild, since prerequisite states may have changed.
        /// </summary>
        private void CardLogicOnComplete(int id)
        {
            var level = _cardManager.GetLevelById(id);

            if (Data.ActionChain && Data.ActionTargetItem.Id == id && Data.ActionTargetItem.Level == level)
            {
                Back();
                return;
            }

            // When the shown card reaches the level stored in the top Path entry, that entry is
            // popped and the previous card is shown. Example: Path [(7,-1),(12,3)], with card 12
            // reaching level 3, leaves [(7,-1)] and sets CardId to 7. Entries with -1 are never
            // popped here.
            if (CardId == id)
            {
                var last = Path.LastOrDefault();
                if (last != null
                    && last.level != -1
                    && last.level == level)
                {
                    Path.Remove(last);
                    var newLast = Path.LastOrDefault();
                    if (newLast != null)
                    {
                        CardId = newLast.id;
                    }
                }
            }
            
            InitilizeView();
        }

        /// <summary>
        /// Cancelling goes through a yes/no confirmation. Only the OK callback calls Cancel for the
        /// card on screen.
        /// </summary>
        private void OnCancelUpgradeClick()
        {
            var data = new ConfirmationWindowData
            {
                Title = _localizationManager.Get("cancel_process_up"),
                Message = _localizationManager.Get("cancel_process"),
                OkButtonText = _localizationManager.Get(UIText.OK),
                State = ConfirmationWindowData.ConfirmationState.YES_NO,
                CallAction = () =>
                {
                    ResearchCardLogic.Cancel(CardId);
                }
            };

            _windowManager.Open(WindowId.CONFIRMATION_WINDOW, data);
        }

        /// <summary>
        /// Rebuilds only when the cancelled research is the card on screen.
        /// </summary>
        private void CardLogicOnCancel(int cardId)
        {
            if (cardId == CardId)
                InitilizeView();
        }

        /// <summary>
        /// Acts only when the current research component belongs to the card on screen. A
        /// finishable research is completed via ActionFinishProcess. If the player has a clan and
        /// no help request has been sent yet, clan help is requested. Otherwise a paid acceleration
        /// is queued, which is refused while the base is under attack.
        /// </summary>
        private void OnAccelerateClick()
        {
            var component = ResearchCardLogic.Research;
            
            if (component == null || component.ObjectId != CardId)
                return;

            if (component.CanComplete)
            {
                _actionManager.AddAction(
                    new ActionFinishProcess(GameObjectType.Card, GameActionType.ChangeLevel, CardId));
            }
            else if (!component.ClanRequestSend && component.HasClan)
            {
                ResearchCardLogic.ClanHelp(component.ObjectId);
            }
            else 
            {
                if (_activeFightsManager.BaseUnderAttack)
                {
                    _notificationManager.NotifyError("err_battle_on_base");
                    return;
                }
                // The acceleration action carries a fresh BonusUpgradeWindowData for this card and
                // category.
                _actionManager.AddAction(new AccelerationAction(CardId, GameObjectType.Card, GameActionType.ChangeLevel,
                    component, new BonusUpgradeWindowData(CardId, Cathegory)));
            }
        }

        /// <summary>
        /// Rebuilds only when research started on the card on screen.
        /// </summary>
        private void CardLogicOnAdd(int cardId)
        {
            if (cardId == CardId)
                InitilizeView();
        }

        /// <summary>
        /// Each tick for the card on screen updates only the progress bar and the accelerate
        /// button. It skips the full rebuild InitilizeView would do.
        /// </summary>
        private void ResearchCardLogicOnTick(int cardId)
        {
            if (cardId == CardId)
            {
                var component = ResearchCardLogic.GetById(CardId);

                if (component != null)
                {
                    var busy = _activeFightsManager.BaseUnderAttack;
                    // resarch progress
                    var remainingTimeText = _timeFormat.BuildFormat(component.RemainingTime, false, true, true, true, true);
                    var cuttrentTime = component.TotalTime - component.RemainingTime;
                    Target.SetResearchProgress(0, component.TotalTime, cuttrentTime, remainingTimeText);

                    // accc button
                    Target.AccelerateButtonText = _localizationManager.Get(component.LocalizationKey);
                    Target.AccelerateButtonSprite = _spriteManager.GetSprite(GetButtonSprite(component));
                    Target.AccelerateButtonGrayscaled = busy && IsAccelerateButton(component);
                }
            }
        }

        /// <summary>
        /// Picks the sprite in the same priority as OnAccelerateClick: finishable gives green, clan
        /// help available gives blue, anything else (including null) gives orange.
        /// </summary>
        private string GetButtonSprite(IActionTimeComponent component)
        {
            if (component != null && component.CanComplete)
            {
                return "button_green";
            }

            if (component != null && !component.ClanRequestSend && component.HasClan)
            {
                return "button_blue";
            }

            return "button_orange";
        }

        /// <summary>
        /// Returns true only for the paid-acceleration case, including a null component. Callers
        /// gray the button only when this is true and the base is under attack.
        /// </summary>
        private bool IsAccelerateButton(IActionTimeComponent component)
        {
            if (component != null && component.CanComplete)
            {
                return false;
            }
                    
            if (component != null && !component.ClanRequestSend && component.HasClan)
            {
                return false;
            }
            return true;
        }

        private void OnAddResource(ItemRequirementEntity data)
        {
            
        }

        /// <summary>
        /// A card prerequisite opens that card in this window and records its required level in
        /// Path. A building prerequisite starts that building's upgrade. Other types are ignored.
        /// </summary>
        private void OnRequirementClick(ItemRequirementEntity data)
        {
            switch (data.Type)
            {
                case RequirementType.Card:
                    OpenCard(data.Id, data.Value);
                    break;
                case RequirementType.Building:
                    StartUpgradeBuilding(data.Id);
                    break;
            }
        }

        /// <summary>
        /// Pushes the card onto Path and redraws in place. The default level of -1 means
        /// CardLogicOnComplete will never pop this entry.
        /// </summary>
        private void OpenCard(int id, int requirementLevel = -1)
        {
            Path.Add(new IdLevel(id, requirementLevel));
            CardId = id;
            InitilizeView(); 
        }

        /// <summary>
        /// Looks up the required building level among the next level's building requirements; the
        /// last match wins, and 0 is used if none matches. It then queues a build/upgrade action
        /// that returns to this window. A further return path to the research tree is added when a
        /// category exists.
        /// </summary>
        private void StartUpgradeBuilding(int id)
        {
            int building_value = 0;
            var BuildingRequirementes = GetRequirements(false, RequirementType.Building);
            foreach (var buildingReq in BuildingRequirementes)
            {
                if(buildingReq.RequirementItemRecord.id == id)
                    building_value = buildingReq.RequirementItemRecord.value;
            }

            var data = Data as BonusUpgradeWindowData;
            if (data == null)
            {
                Log.Exception(new NullReferenceException("BonusUpgradeWindowData is null"));
                return;
            }

            PathWindow retPath = null;
            if (!string.IsNullOrEmpty(data.Cathegory))
                retPath = new PathWindow(WindowId.RESEARCH_THREE_WINDOW, new ResearchWindowTreeData(data.Cathegory));
            
            _actionManager.AddAction(new ActionBuildOrUpgrade(id, building_value,
                new PathWindow(Id, Data), retPath));
        }

        /// <summary>
        /// Uses only the first buff record for the card level, as an absolute value. Without
        /// records it falls back to 0 of type VALUE.
        /// </summary>
        private BuffOnlyResult GetBuff(int id, int level)
        {
            var buff = _buffRecordMap.GetBuffs(GameObjectType.Card, id, level);
            if (buff != null && buff.Length > 0)
            {
                var rec = buff.FirstOrDefault();
                if (rec != null)
                {
                    return new BuffOnlyResult
                    {
                        Buff = Math.Abs(rec.value),
                        BuffMathType = rec.valueType,
                        BuffType = rec.buffType
                    };
                }
            }

            return new BuffOnlyResult {Buff = 0, BuffMathType = BuffMathType.VALUE};
        }

        /// <summary>
        /// Validates the next level (current + 1) with no type filter. The overall result is
        /// discarded and only the per-requirement results are returned.
        /// </summary>
        private List<ValidationResult> GetRequirements(bool instant)
        {
            var level = _cardManager.GetLevelById(CardId);
            List<ValidationResult> results;
            _validationManager.Validate(GameObjectType.Card, GameActionType.ChangeLevel, CardId, level + 1, instant, RequirementItemFilter.Empty, out results);

            return results;
        }
        
        /// <summary>
        /// Same as above, but the results are limited to one requirement type.
        /// </summary>
        private List<ValidationResult> GetRequirements(bool instant, RequirementType type)
        {
            var level = _cardManager.GetLevelById(CardId);
            List<ValidationResult> results;
            _validationManager.Validate(GameObjectType.Card, GameActionType.ChangeLevel, CardId, level + 1, instant,
                new RequirementItemFilter() {type = type}, out results);

            return results;
        }

        /// <summary>
        /// Builds one row per resource the next level costs. The title reads "name: formatted
        /// amount". The check or cross icon compares the player's stored amount with the required
        /// amount; equal counts as enough. Description and the colors are left unset.
        /// </summary>
        private List<ResourceRequirementEntity> GetResourceRequirementsEntity()
        {
            var res = new List<ResourceRequirementEntity>();
            var requirements = GetRequirements(false, RequirementType.Resource);
            foreach (var requirement in requirements)
            {
                var req = requirement.RequirementItemRecord;
                var item = _itemsMap.GetItemById(req.id);
                var value = _itemManager.UserStorage.GetItemValue(req.id);
                res.Add(new ResourceRequirementEntity
                {
                    Id = req.id,
                    Type = req.type,
                    Title = _localizationManager.Get(item.name) + ": " + PriceFormat.Format(req.value),
                    IconSprite = _spriteManager.GetSprite(item.icon),
                    EnoughIcon = _spriteManager.GetSprite(value < req.value ? "icon_cross" : "icon_check")
                });
            }
            return res;
        }

        /// <summary>
        /// Lists only unmet prerequisites, and only of the card or building type. A card
        /// requirement whose record is missing is logged and skipped.
        /// </summary>
        private List<ItemRequirementEntity> GetOtherRequirementsEntity()
        {
            var res = new List<ItemRequirementEntity>();
            var requirements = GetRequirements(false);
            foreach (var requirement in requirements)
            {
                if (requirement.IsValid == false)
                {
                    var req = requirement.RequirementItemRecord;
                    if (req.type == RequirementType.Card)
                    {
                        var card = _cardsRecordMap.GetItemById(req.id);

                        if (card == null)
                        {
                            Log.Exception(new NullReferenceException("no card record with id " + req.id));
                            continue;
                        }

                        res.Add(new ItemRequirementEntity
                        {
                            Id = req.id,
                            Value = req.value,
                            Type = req.type,
                            Title = _localizationManager.Get(UIText.SkillNeeded) + " " + _localizationManager.Get(card.name) + " " +
                            _localizationManager.Get(UIText.To_Lvl) + " " + req.value,
                            Description = _localizationManager.Get(card.name) + " " + _localizationManager.Get(UIText.To_Lvl) + " " + req.value,
                            IconSprite = _spriteManager.GetSprite(card.prefab + "_small"),
                            IconMiniSprite = string.IsNullOrEmpty(card.icon) ? null : _spriteManager.GetSprite(card.icon),
                            ShowIconMini = string.IsNullOrEmpty(card.icon) == false,
                            ButtonText = _localizationManager.Get(UIText.Move)
                        });
                    }
                    else if (req.type == RequirementType.Building)
                    {
                        var building = _buildingRecordMap.GetBuildingRecord(req.id);

                        res.Add(new ItemRequirementEntity()
                        {
                            Id = req.id,
                            Value = req.value,
                            Type = req.type,
                            Title = _localizationManager.Get(UIText.BuildingNeeded) + " " + _localizationManager.Get(building.name) + 
                                " " + _localizationManager.Get(UIText.To_Lvl) + " " + req.value,
                            Description = _localizationManager.Get(building.name) + " " + _localizationManager.Get(UIText.To_Lvl) + " " + req.value,
                            IconSprite = _spriteManager.GetSprite(building.prefabShop),
                            ShowIconMini = false,
                            ButtonText = _localizationManager.Get(UIText.Build)
                        });
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Returns no rewards once the level is at or past the card's last level index
        /// (levels.Length - 1). Otherwise it compares the current and next level records.
        /// </summary>
        private List<RewardEntity> GetRewards(int id)
        {
            var res = new List<RewardEntity>();
            var level = _cardManager.GetLevelById(id);
            var card = _cardsRecordMap.GetItemById(id);
            if (level >= card.levels.Length - 1)
            {
                return res;
            }

            var cur = card.GetLevel(level);
            var next = card.GetLevel(level + 1);

            var addedExp = next.experience - cur.experience;
            var addedRated = next.ratingPoints - cur.ratingPoints;

            // The experience row shows the next level's total, while the rating row shows the
            // difference. For example, exp 100→150 shows 150, and rating 10→14 shows 4.
            if (addedExp > 0)
                res.Add(new RewardEntity()
                {
                    Name = _localizationManager.Get("building_exp"),
                    Value = PriceFormat.FormatWhite(next.experience),
                    IconSprite = _spriteManager.GetSprite("building_exp"),
                });

            if (addedRated > 0)
                res.Add(new RewardEntity()
                {
                    Name = _localizationManager.Get("building_rating"),
                    Value = PriceFormat.FormatWhite(next.ratingPoints - cur.ratingPoints),
                    IconSprite = _spriteManager.GetSprite("building_rating"),
                });

            return res;
        }

        /// <summary>
        /// Returns only the overall validation result for the given level, ignoring the detailed
        /// list.
        /// </summary>
        private bool Validate(int id, int level)
        {
            List<ValidationResult> results;
            var res = _validationManager.Validate(GameObjectType.Card, GameActionType.ChangeLevel, id, level, false, RequirementItemFilter.Empty, out results);

            return res;
        }

        /// <summary>
        /// Recomputed on every read. It returns the value of the first item-type requirement from
        /// an instant validation of the next level, or 0 if there is none.
        /// </summary>
        private int GetInstantPrice
        {
            get
            {
                var instants = GetRequirements(true, RequirementType.Item);
                foreach (var instant in instants)
                {
                    var req = instant.RequirementItemRecord;
                    if (req.type == RequirementType.Item)
                    {
                        return req.value;
                    }
                }

                return 0;
            }
        }
    }
}
