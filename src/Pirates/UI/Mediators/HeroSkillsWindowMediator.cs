/*
 * Drives the hero skills window for one skill or monster card. It reads the card id, card type and
 * an optional navigation path from the window data. It then fills the view with the card's level,
 * its buff values and its unmet upgrade requirements, and it reacts to upgrade clicks and
 * requirement-link clicks. Path works as a stack of IdLevel entries: OpenCard pushes a required
 * card, Back pops one, and CardId names the card being shown. View events are wired from Mediate
 * to UnMediate, and card manager OnResearch and OnReset subscriptions last from ShowStart to
 * HideStart, each rebuilding the view through ShowSkillInfo.
 */
using Common.Data;
using Pirates.Managers;
using Pirates.Records;
using Pirates.Types;
using Pirates.UI.Components;
using Pirates.UI.Entity;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;
using System.Collections.Generic;
using System.Linq;
using Injection;
using Locations;
using Managers;
using MVC;
using Net;
using Pirates.Managers.Actions;
using Records;
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using Debug = UnityEngine.Debug;
using System;
using Commands;

namespace Pirates.UI.Mediators
{
	public class HeroSkillsWindowMediator : BaseWindowMediator<HeroSkillsWindowView>
	{
		[Inject]
		private	CardManager _cardManager;
		[Inject]
		private CardsRecordMap _cardsRecordMap;
		[Inject]
		private ResearchesRecordMap _researchesRecordMap;
		[Inject]
		private ItemsMap _itemsMap;
		[Inject]
		private RequirementRecordMap RequirementRecordMap;
		[Inject]
		private ValidationManager _validationManager;
		[Inject]
		private LocalizationManager _localizationManager;
		[Inject]
		private TreeConfigurator _treeConfigurator;
		[Inject]
		private PlayerProfile _playerProfile;
		[Inject]
		private BuffRecordMap _buffRecordMap;
		[Inject]
		private BuffManager _buffManager;
		[Inject]
		private ISpriteManager _spriteManager;
		[Inject]
		private BuildingRecordMap _buildingRecordMap;
		[Inject]
		private UnitRecordMap _unitRecordMap;
		[Inject]
		private HeroManager _heroManager;
		[Inject]
		private ActionManager _actionManager;
		[Inject]
		private LocationModel _locationModel;
		[Inject]
		private ThingsManager _thingsManager;
		[Inject]
		private global::Net.ServerRequest _serverRequest;
		[Inject]
		private INotificationManager _notificationManager;

		private HeroSkillsWindowData _windowData;

		/// <summary>
		/// Stack of visited cards; each entry pairs a card id with the level it must reach, or -1
		/// for the card the window opened on.
		/// </summary>
		private List<IdLevel> Path { get; set; }
		private int CardId { get; set; }

		private int DataCardId
		{
			get
			{
				// Each Data getter re-casts Data and stores the result in _windowData as a side
				// effect; -1 is returned when Data is not HeroSkillsWindowData.
				_windowData = Data as HeroSkillsWindowData;

				if(_windowData != null)
				{
					return _windowData.CardId;
				}

				return -1;
			}
		}

		private CardType DataType
		{
			get
			{
				_windowData = Data as HeroSkillsWindowData;

				if(_windowData != null)
				{
					return _windowData.CardType;
				}

				return CardType.UNDEFINED;
			}
		}

		private List<IdLevel> DataPath
		{
			get
			{
				_windowData = Data as HeroSkillsWindowData;

				if(_windowData != null && _windowData.Path != null)
				{
					return _windowData.Path;
				}

				// Without a supplied path the stack starts with only the opened card, whose
				// required level is -1, so OnResearchHandler never pops it.
				return new List<IdLevel> { new IdLevel(DataCardId, -1) };
			}
		}

		private AsyncSprite PriceIcon
		{
			get
			{
				// Only SKILL and MONSTER map to a sprite key; any other type asks the sprite
				// manager for the empty id.
				string id = string.Empty;
				_windowData = Data as HeroSkillsWindowData;

				if(_windowData != null)
				{
					if(_windowData.CardType == CardType.SKILL)
					{
						id = "hero_skill_point";
					}
					else if(_windowData.CardType == CardType.MONSTER)
					{
						id = "hero_skill_point_monsters";
					}
				}

				return _spriteManager.GetSprite(id);
			}
		}

		private int AvalibleSkillPoints
		{
			get
			{
				CardType type = DataType;

				if(type == CardType.MONSTER)
				{
					return _cardManager.AvalibleMonsterSkillPoints;
				}
				else if(type == CardType.SKILL)
				{
					return _cardManager.AvalibleMainSkillPoints;
				}

				// -1 for any other card type, so every "points > 0" check in this class treats it
				// as having no points.
				return -1;
			}
		}

		public override void Mediate(object value)
		{
			base.Mediate(value);
			Target.OnOpenItemClick += OnOpenItemHandler;
			Target.OnUpgradeClick += OnSkillUpgradeHandler;
		}

		public override void UnMediate()
		{
			base.UnMediate();
			Target.OnOpenItemClick -= OnOpenItemHandler;
			Target.OnUpgradeClick -= OnSkillUpgradeHandler;
		}

		public override void ShowStart()
		{
			base.ShowStart();
			Target.Title = _localizationManager.Get(UIText.HeroSkillUp);
			Target.ScoreTitleText = _localizationManager.Get(UIText.SkillPoint);
			Target.ScoreCountText = AvalibleSkillPoints.ToString();

			Target.ScoreIcon = PriceIcon;
			Target.SkillPriceLabel = "1";
			Target.SkillPriceIcon = PriceIcon;

			// Path and CardId must be set before ShowSkillInfo, which reads CardId. Path holds the
			// same list object the window data holds, so later pushes and the Clear in HideStart
			// change that list too.
			Path = DataPath;
			CardId = DataCardId;

			ShowSkillInfo();

			_cardManager.OnResearch += OnResearchHandler;
			_cardManager.OnReset += OnResetCompleteHandler;
		}

		public override void HideStart()
		{
			base.HideStart();
			_cardManager.OnResearch -= OnResearchHandler;
			_cardManager.OnReset -= OnResetCompleteHandler;

			if(Target)
			{
				Target.Dispose();
			}

			Path.Clear();
		}

		/// <summary>
		/// Back pops the current card. It reopens the previous card, or closes the window if the
		/// stack would be left empty. The previous card is taken off before OpenCard pushes it
		/// again, so it appears in Path once.
		/// </summary>
		protected override void Back()
		{
			IdLevel lastItemData = Path.LastOrDefault();

			if(lastItemData == null)
			{
				base.Back();
				return;
			}

			Path.Remove(lastItemData);
			IdLevel prevItemData = Path.LastOrDefault();

			if(prevItemData == null)
			{
				base.Back();
				return;
			}

			Path.RemoveAt(Path.Count - 1);
			OpenCard(prevItemData.id, prevItemData.level);
		}

		private void OnSkillUpgradeHandler(int id)
		{
			// With no points the player only gets a notification. Otherwise the upgrade request
			// goes to the card manager, and the view refreshes when OnResearchHandler runs.
			if(this.AvalibleSkillPoints <= 0)
			{
				this._notificationManager.NotifyInfo(this._localizationManager.Get(UIText.SkillPointNo));
			}
			else
			{
				this._cardManager.UpgradeCardById(id);
			}
		}

		private void OnResearchHandler(int cardId, bool value)
		{
			// Successful research of some other card is ignored; a false value refreshes the view
			// whatever the card.
			if(value && cardId != CardId)
			{
				return;
			}

			int level = _cardManager.GetLevelById(cardId);
			IdLevel lastPath = Path.LastOrDefault();

			if(lastPath != null)
			{
				// If the top entry was opened to reach a required level and the card now has it,
				// the entry is popped and the previous card is shown. For example, Path
				// [(A,-1),(B,3)] with B reaching level 3 leaves [(A,-1)] and shows A.
				if(lastPath.level != -1)
				{
					if(lastPath.level == level)
					{
						Path.Remove(lastPath);
						IdLevel newPath = Path.LastOrDefault();

						if(newPath != null)
						{
							this.CardId = newPath.id;
						}
					}
				}
			}

			ShowSkillInfo();
			UpdateTexts();
		}

		private void OpenCard(int id, int requirementLevel = -1)
		{
			// The requirement level is stored so OnResearchHandler can tell when this requirement
			// is met and step back automatically.
			Path.Add(new IdLevel(id, requirementLevel));
			this.CardId = id;
			ShowSkillInfo();
			UpdateTexts();
		}

		private void UpdateTexts()
		{
			CardRecord card = _cardsRecordMap.GetItemById(this.CardId);
			int currentLevel = _cardManager.GetLevelById(CardId);
			bool IsMaxLevel = (currentLevel == card.MaxLevel);
			Target.ScoreCountText = AvalibleSkillPoints.ToString();
			// Below max the title shows the next level, so at level 2 it reads the UpgradeSkill
			// text followed by " 3".
			Target.SecondTitle = IsMaxLevel ? _localizationManager.Get(UIText.UpgradeMaxLvl) :_localizationManager.Get(UIText.UpgradeSkill) + " " + (currentLevel + 1);
		}

		private void OnResetCompleteHandler()
		{
			UpdateView();
		}

		private void UpdateView()
		{
			ShowSkillInfo();
			Target.ScoreCountText = AvalibleSkillPoints.ToString();
		}

		private void OnOpenItemHandler(HeroSkillsWindowLinkEntity data)
		{
			// Other requirement types have no action and are ignored.
			switch(data.Type)
			{
				case RequirementType.Card:
					OpenCard(data.Id, data.Value);
				break;
				case RequirementType.Building:
					StartUpgradeBuilding(data.Id);
				break;
			}
		}

		private List<HeroSkillsWindowLinkEntity> GetLinksViewData(int id)
		{
			List<HeroSkillsWindowLinkEntity> entityList = new List<HeroSkillsWindowLinkEntity>();
			List<ValidationResult> validationResultList = GetRequirements(id);

			foreach(ValidationResult validationResult in validationResultList)
			{
				// Only unmet requirements become links; met ones are skipped.
				if(!validationResult.IsValid)
				{
					RequirementItemRecord req = validationResult.RequirementItemRecord;

					if(req.type == RequirementType.Card)
					{
						CardRecord card = _cardsRecordMap.GetItemById(req.id);

						// A requirement naming an unknown card is logged and left out, so the
						// remaining links still show.
						if(card == null)
						{
							Log.Exception(new System.NullReferenceException("no card with id "+req.id));
							continue;
						}

						HeroSkillsWindowLinkEntity entity = new HeroSkillsWindowLinkEntity()
						{
							Id = req.id,
							Type = req.type,
							Value = req.value,
							Title = _localizationManager.Get(UIText.SkillNeeded),
							Description = _localizationManager.Get(card.name) + " " + req.value + " " + _localizationManager.Get(UIText.Lvl),
							IconSprite = _spriteManager.GetSprite(card.prefab + "_small"),
							IconMiniSprite = string.IsNullOrEmpty(card.icon) ? null : _spriteManager.GetSprite(card.icon),
							ShowIconMini = !string.IsNullOrEmpty(card.icon), 
							ButtonText = _localizationManager.Get(UIText.Move)
						};

						entityList.Add(entity);
					}
					else if(req.type == RequirementType.Building)
					{
						BuildingRecord build = _buildingRecordMap.GetBuildingRecord(req.id);

						HeroSkillsWindowLinkEntity entity = new HeroSkillsWindowLinkEntity()
						{
							Id = req.id,
							Type = req.type,
							Value = req.value,
							Title = _localizationManager.Get(UIText.BuildingNeeded),
							Description = _localizationManager.Get(build.name) + " " + req.value + " " + _localizationManager.Get(UIText.Lvl),
							IconSprite = _spriteManager.GetSprite(build.prefabShop),
							ShowIconMini = false, 
							ButtonText = _localizationManager.Get(UIText.Build)
						};

						entityList.Add(entity);
					}
				}
			}

			return entityList;
		}

		private HeroSkillsWindowEntity GetUpgradeSkillViewData(int id)
		{
			CardRecord card = _cardsRecordMap.GetItemById(id);
			int level = _cardManager.GetLevelById(card.id);
			// GetBuff gives 0 when no buff record exists for that level, for example at level 0 or
			// for the level past MaxLevel.
			BuffOnlyResult currentBuff = GetBuff(id, level);
			BuffOnlyResult nextBuff = GetBuff(id, level + 1);
			BuffOnlyResult maxBuff = GetBuff(id, card.MaxLevel);
			bool isMaxLevel = (level == card.MaxLevel);
			// The error text depends on the state: a max-level card shows the upgraded message,
			// and any other card shows the no-points message.
			string errorText = _localizationManager.Get(isMaxLevel ? UIText.SkillUpgraded : UIText.SkillPointNo);
			string cardName = _buffRecordMap.GetBuffName(Pirates.Types.GameObjectType.Card, CardId, (level > 0 ? level : 1));
			string levelTitle = isMaxLevel ? _localizationManager.Get(UIText.UpgradeMaxLvl) : _localizationManager.Get(UIText.UpgradeSkill) + " " + (level + 1);
			string currentBuffValue = currentBuff.BuffMathType == BuffMathType.PERCENT || currentBuff.BuffMathType == BuffMathType.MULT_PERCENT ? Mathf.Abs(currentBuff.Buff) + "%" : Mathf.Abs(currentBuff.Buff).ToString();
			// The gain is the next buff minus the current buff, both converted to decimal before
			// subtracting: current 10 and next 15 with PERCENT gives "+ 5%".
			string nextBuffValue = "+ " + (nextBuff.BuffMathType == BuffMathType.PERCENT || nextBuff.BuffMathType == BuffMathType.MULT_PERCENT ? Math.Abs((decimal)nextBuff.Buff - (decimal)currentBuff.Buff) + "%" : Math.Abs((decimal)nextBuff.Buff - (decimal)currentBuff.Buff).ToString());

			HeroSkillsWindowEntity entity = new HeroSkillsWindowEntity()
			{
				SecondTitle = levelTitle,
				LeafImage = _spriteManager.GetSprite(card.prefab),
				LeafMiniImage = string.IsNullOrEmpty(card.icon) ? null : _spriteManager.GetSprite(card.icon),
				ShowLeafMiniImage = !string.IsNullOrEmpty(card.icon),
				LeafProgressTitle = _localizationManager.Get(UIText.Lvl),
				LeafProgressText = level + "/" + card.MaxLevel,
				LeafProgressMin = 0,
				LeafProgressMax = card.levels.Length,
				LeafProgressValue = level,
				CardName = _localizationManager.Get(cardName),
				CardDescription = _localizationManager.Get(card.description),
				ProgressCurrentLevelText = currentBuffValue,
				ProgressNextLevelText = isMaxLevel ? string.Empty : nextBuffValue,
				ProgressCurrentLevelMin = 0,
				ProgressCurrentLevelMax = Mathf.Abs(maxBuff.Buff),
				ProgressCurrentLevelValue = Mathf.Abs(currentBuff.Buff),
				ProgressNextLevelMin = 0,
				ProgressNextLevelMax = maxBuff.Buff,
				ProgressNextLevelValue = isMaxLevel ? maxBuff.Buff : nextBuff.Buff,
				UpgradeButtonText = _localizationManager.Get(UIText.Upgrade),
				ShowUpgradeButton = false,
				ShowError = isMaxLevel || !(AvalibleSkillPoints > 0), 
				ErrorSprite = _spriteManager.GetSprite(isMaxLevel ? "screen_back_green" : "screen_back_red"),
				ErrorText = errorText,
				ContainerTitleText = _localizationManager.Get(UIText.NeedForUpgrade),
				Id = id
			};

			return entity;
		}

		private void ShowSkillInfo()
		{
			if(Target == null)
			{
				Log.Exception(new System.NullReferenceException());
				return;
			}
			
			HeroSkillsWindowEntity entity = GetUpgradeSkillViewData(this.CardId);
			List<HeroSkillsWindowLinkEntity> entityList = GetLinksViewData(this.CardId);
			CardRecord card = _cardsRecordMap.GetItemById(this.CardId);
			int level = _cardManager.GetLevelById(CardId);
			
			Target.Title = _localizationManager.Get(card.name);
			// The view is cleared before new data and links are added, so old links from the
			// previous card do not remain.
			Target.Clear();
			Target.SetData(entity);
			Target.ContainerEnable = entityList.Count > 0;
			Target.ContainerTitleEnable = entityList.Count > 0;
			Target.AvaliableSkillsContainerEnable = (level < card.MaxLevel) && AvalibleSkillPoints > 0;
			// The direct upgrade container appears only when the card has no unmet requirements,
			// is below max level and at least one skill point is available.
			Target.UpgradeContainerEnable = (entityList.Count == 0 && level < card.MaxLevel) && AvalibleSkillPoints > 0;
			
			foreach(HeroSkillsWindowLinkEntity item in entityList)
			{
				Target.AddLink(item);
			}
		}

		private void StartUpgradeBuilding(int id)
		{
			// The target level comes from the building requirement with a matching id; if several
			// match, the last one wins, and if none match the level stays 0.
			int level = 0;
			List<ValidationResult> validationResultList = GetRequirements(this.CardId, RequirementType.Building);

			foreach(ValidationResult validationResult in validationResultList)
			{
				if(validationResult.RequirementItemRecord.id == id)
				{
					level = validationResult.RequirementItemRecord.value;
				}
			}

			// After the build action, the window can return to this window with the same data
			// (prevPath) or continue to the hero window (forwardPath).
			PathWindow prevPath = new PathWindow(Id, Data);
			PathWindow forwardPath = new PathWindow(WindowId.HERO_WINDOW, new HeroWindowData(3));
			ActionBase[] actionManager = new ActionBase[] { new ActionBuildOrUpgrade(id, level, prevPath, forwardPath) };
			_actionManager.AddAction(actionManager);
		}

		/// <summary>
		/// Validates the change to the card's next level with an empty filter, so the result covers
		/// every requirement type.
		/// </summary>
		private	List<ValidationResult> GetRequirements(int id)
		{
			List<ValidationResult> validationResultList;
			int level = _cardManager.GetLevelById(id);
			_validationManager.Validate(GameObjectType.Card, GameActionType.ChangeLevel, id, level + 1, true, RequirementItemFilter.Empty, out validationResultList);
			return validationResultList;
		}

		/// <summary>
		/// Same check as the overload above, but the result holds only requirements of the given
		/// type.
		/// </summary>
		private List<ValidationResult> GetRequirements(int id, RequirementType type)
		{
			List<ValidationResult> validationResultList;
			int level = _cardManager.GetLevelById(id);
			_validationManager.Validate(GameObjectType.Card, GameActionType.ChangeLevel, id, level + 1, true, 
				new RequirementItemFilter { type = type }, out validationResultList);
			return validationResultList;
		}

		private BuffOnlyResult GetBuff(int id, int level)
		{
			BuffRecord[] recordArray = _buffRecordMap.GetBuffs(Pirates.Types.GameObjectType.Card, id, level);

			if(recordArray != null && recordArray.Length > 0)
			{
				// Only the first buff record for the level is used, and its value is made
				// non-negative.
				BuffRecord buffRecord = recordArray.FirstOrDefault();

				if(buffRecord != null)
				{
					BuffOnlyResult result = new BuffOnlyResult();
					result.Buff = Mathf.Abs(buffRecord.value);
					result.BuffMathType = buffRecord.valueType;
					result.BuffType = buffRecord.buffType;
					return result;
				}
			}

			// Fallback for a level without buff records: a zero VALUE buff, which renders as "0".
			return new BuffOnlyResult(){ Buff = 0, BuffMathType = BuffMathType.VALUE} ;
		}
	}
}
