/*
 * Drives the enemy-battle HUD. Mediate subscribes to the view's buttons and to the fight logic's
 * item-changed and per-step events, then builds a list of deployable heroes, units and spells from
 * the fight's remaining actors. _currentCollection stays index-aligned with the view's
 * placeholders, so every selection, removal and count update indexes both in step. Each change to
 * the selection, slider or plus/minus passes the chosen item and amount to the battle logic
 * through SetSelect. The user/clan buttons rebuild the list with a different filter, and UnMediate
 * removes the subscriptions and UI links that Mediate added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Injection;
using Locations;
using Locations.Battle;
using Locations.Battle.Mediator;
using Locations.Logics;
using Managers;
using MVC.HUD;
using MVC.Mediator;
using Pirates.Components;
using Pirates.Managers;
using Pirates.Records;
using Pirates.UI.Views;
using Pirates.Utilities;
using Records;
using Records.Initialization;
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using Object = UnityEngine.Object;

namespace Pirates.UI.Mediators
{
	public class HUDEnemyBattleMediator : IDisposable, IMediator, IHUDMediator<HUDEnemyBattleView>
	{
		#region Inject

		[Inject] private LocalizationManager _localizationManager;
		[Inject] private LocationModel _locationModel;
		[Inject] private TimeFormat _timeFormat;
		[Inject] private GerbManager _gerbManager;
		[Inject] private ISpriteManager _spriteManager;
		[Inject] private UnitRecordMap _unitRecordMap;
		[Inject] private SpellRecordMap _spellRecordMap;
		[Inject] private UILinkStorageManager _uiLinkStorageManager;
		[Inject] private ActiveFightsManager _activeFightsManager;
		[Inject] private DesignationsRecordMap _designationsRecordMap;

		#endregion
		
		#region Variable

		/// <summary>
		/// When true, the fight logic decides which items are valid for the attacker. When false,
		/// only items owned by someone other than the attacker are listed. Mediate and TargetOnClan
		/// set it to true, and TargetOnUser sets it to false.
		/// </summary>
		private bool _isUserState;
		private int _maxAvailableSquads;
		
		private LocationFightLogic _fightLogic;
		private LocationBattleLogic _battleLogic;
		private BattleMember _attacker;

		/// <summary>
		/// Holds heroes, then units, then spells, in the same order as the view's placeholders.
		/// UpdatePlaceholders replaces it and RemoveAt shrinks it, so any index into it is also a
		/// placeholder index.
		/// </summary>
		private List<FightItemInfo> _currentCollection;

		#endregion

		#region Implementation of IMediator

		public void Mediate(object value)
		{
			_isUserState = true;

			Target.CLAN += TargetOnClan;
			Target.USER += TargetOnUser;
			Target.MAX += TargetOnMax;
			Target.SLIDER += TargetOnSlider;
			Target.SELECT += TargetOnSelect;
			Target.MINUS += TargetOnMinus;
			Target.PLUS += TargetOnPlus;
			Target.LEAVE += TargetOnLeave;
			Target.SliderEnabled = false;
			_localizationManager.LocalizationChanged += UpdateLocalization;

			//Получаем данные
			_fightLogic = _locationModel.Current.Get<LocationFightLogic>();
			_battleLogic = _locationModel.Current.Get<LocationBattleLogic>();

			// Assault attacks start in the My state, and every other fight type uses None.
			if (_battleLogic.Type == TFightType.AssaultAttack)
				Target.SetState(HUDEnemyBattleView.States.My);
			else
				Target.SetState(HUDEnemyBattleView.States.None);

			_attacker = _battleLogic.AttackerMember;
			
			// Used in FightLogicOnFightStep as both the cap and the divisor for the squads-left
			// text.
			_maxAvailableSquads = _designationsRecordMap.GetDesignationValueById<int>("max_available_squads", 50);
			
			_fightLogic.FightItemsChanged += FightLogicOnFightItemsChanged;
			_fightLogic.FightStep += FightLogicOnFightStep;

			// Both calls read _battleLogic and _fightLogic, so they must come after those are
			// fetched above.
			UpdateLocalization();
			UpdatePlaceholders();

			_uiLinkStorageManager.Link(UILinkKey.HUDEnemyBattleView, Target);
			// The first placeholder may not exist when no items are listed, so it is linked only
			// if it is present.
			HUDEnemyBattlePlaceholder placeholder = Target.GetPlaceholder(0);
			if (null != placeholder)
				_uiLinkStorageManager.Link(UILinkKey.HUDEnemyBattleView_BattleItem, placeholder);
		}

		public void UnMediate()
		{
			Target.CLAN -= TargetOnClan;
			Target.USER -= TargetOnUser;
			Target.MAX -= TargetOnMax;
			Target.SLIDER -= TargetOnSlider;
			Target.SELECT -= TargetOnSelect;
			Target.MINUS -= TargetOnMinus;
			Target.PLUS -= TargetOnPlus;
			Target.LEAVE -= TargetOnLeave;
			_localizationManager.LocalizationChanged -= UpdateLocalization;

			// Guards against _fightLogic being null if Mediate never assigned it.
			if (_fightLogic != null)
			{
				_fightLogic.FightItemsChanged -= FightLogicOnFightItemsChanged;
				_fightLogic.FightStep -= FightLogicOnFightStep;
			}

			_uiLinkStorageManager.Unlink(UILinkKey.HUDEnemyBattleView_BattleItem);
			_uiLinkStorageManager.Unlink(UILinkKey.HUDEnemyBattleView);
		}

		/// <summary>
		/// Minus stays enabled while the amount is above 1, and plus while it is below the item's
		/// available count. For example, with 5 available and an amount of 5, plus is disabled.
		/// </summary>
		private void ValidateMinusPlusButtons()
		{
			if (Target.Selected >= 0)
			{
				FightItemInfo info = _currentCollection[Target.Selected];
				int count = info.Count;
				Target.Minus = Target.Count > 1;
				Target.Plus = Target.Count < count;
			}
		}

		/// <summary>
		/// Adds to the current amount and clamps it to the available count. With 7 available and an
		/// amount of 5, pressing plus by 3 gives 7.
		/// </summary>
		private void TargetOnPlus(int count)
		{
			if (Target.Selected >= 0)
			{
				FightItemInfo info = _currentCollection[Target.Selected];
				int r = info.Count;

				Target.SliderMax = r;
				Target.Slider = Math.Min(Target.Count + count, r);
				Target.SliderValue = Math.Min(Target.Count + count, r).ToString();
				Target.SliderEnabled = info.ItemType == FightItemInfo.FightItemType.Unit;
				Target.SaveCount();
				ValidateMinusPlusButtons();
			}
		}

		/// <summary>
		/// Subtracts with a floor of 1, so a selected item never drops to zero. An amount of 2
		/// minus 5 gives 1.
		/// </summary>
		private void TargetOnMinus(int count)
		{
			if (Target.Selected >= 0)
			{
				FightItemInfo info = _currentCollection[Target.Selected];

				Target.SliderValue = Math.Max(Target.Count - count, 1).ToString();
				Target.Slider = Math.Max(Target.Count - count, 1);
				Target.SliderEnabled = info.ItemType == FightItemInfo.FightItemType.Unit;
				Target.SaveCount();
				ValidateMinusPlusButtons();
			}
		}

		private void TargetOnLeave()
		{
			_activeFightsManager.LeaveCurrent(true);
		}

		private void UpdateLocalization()
		{
			Target.TimeTitle = _localizationManager.Get(UIText.BATTLE_DURATION);
			Target.Name = _battleLogic.DefenderMember.Name;
			Target.Rating = _battleLogic.DefenderMember.Rating.ToString();
			Target.CloseButton = _localizationManager.Get(UIText.BATTLE_HIDE);
			Target.SquadsLeftTitle = _localizationManager.Get("units_left_to_land");

			if (_battleLogic.DefenderMember.HasClan)
			{
				Target.ClanName = _battleLogic.DefenderMember.ClanInfo.Name;
				Target.SetClanIcon(_gerbManager.GetGerb(_battleLogic.DefenderMember.ClanInfo.Icon));
			}
			else
			{
				Target.ClanName = _localizationManager.Get("no_clan");
				Target.SetClanIcon(null);
			}
		}

		/// <summary>
		/// Items with a count of zero are never listed, whatever the state.
		/// </summary>
		private bool IsValidByState(FightItemInfo item)
		{
			if (item.Count > 0)
			{
				if (_isUserState)
					return _fightLogic.IsValidByState(item, _attacker);
				return item.OwnerId != _attacker.Id;
			}
			return false;
		}

		/// <summary>
		/// Rebuilds the list and the view together. Current and Total both show the item's count.
		/// After SetContent, the first item is selected, its default amount is applied, and the
		/// selection is sent to the battle logic.
		/// </summary>
		private void UpdatePlaceholders()
		{
			RemainingActors remainingActors = _fightLogic.RemainingActors;
			List<FightItemInfo> currentCollection = new List<FightItemInfo>();
			currentCollection.AddRange(remainingActors.HeroesAsItems.Where(IsValidByState));
			currentCollection.AddRange(remainingActors.Units.Where(IsValidByState));
			currentCollection.AddRange(remainingActors.Spells.Where(IsValidByState));
			_currentCollection = currentCollection;

			string maxButton = _localizationManager.Get("max");
			List<HUDEnemyBattlePlaceholderEntity> list = new List<HUDEnemyBattlePlaceholderEntity>();
			foreach (FightItemInfo item in currentCollection)
				list.Add(new HUDEnemyBattlePlaceholderEntity
				{
					Current = item.Count.ToString(),
					Total = item.Count.ToString(),
					MaxButton = maxButton,
					Icon = GetIcon(item),
					IsHero = item.IsHero,
					Hp = item.IsHero ? item.HeroHp : 0,
					TotalHp = item.IsHero ? HeroTotalHp(item) : 0,
				});

			Target.SetContent(list.ToArray());
			Target.SelectFirst();
			ValidateSliderValue(true);
			SetSelect();
		}

		private int HeroTotalHp(FightItemInfo hero)
		{
			// Maximum hitpoints for the hero's level, used as the denominator of the hp fraction.
			return _unitRecordMap.GetById(hero.Id).GetLevelInfo(hero.Level).hitpoints;
		}

		private void TargetOnSelect(int index)
		{
			if (index != Target.Selected)
			{
				Target.Select(index);
				ValidateSliderValue(true);
				SetSelect();
			}
		}

		/// <summary>
		/// Only items already in the list are handled. A non-hero that reaches zero is removed, and
		/// so is a zero-count hero owned by someone else. The attacker's own zero-count heroes keep
		/// their placeholder, which FightLogicOnFightStep then shows at 0 hp.
		/// </summary>
		private void FightLogicOnFightItemsChanged(FightItemInfo info)
		{
			int index = _currentCollection.IndexOf(info);
			if (index != -1)
			{
				bool hero = info is FightHeroInfo;
				bool isCurrentUser = info.OwnerId == _battleLogic.AttackerMember.Id;
				if ((info.Count == 0 && !hero) || (info.Count == 0 && hero && !isCurrentUser))
				{
					RemoveAt(index);
				}
				else
				{
					ValidateSliderValue();
					Target.UpdateCount(index, info.Count.ToString());
					SetSelect();
				}
			}
		}

		private void RemoveAt(int index)
		{
			// Removing the item from both the collection and the view keeps their indexes aligned.
			// After Unselect, the slider and the battle-logic selection are recomputed from
			// whatever the view now reports as selected.
			_currentCollection.RemoveAt(index);
			Target.RemoveAt(index);
			Target.Unselect();
			ValidateSliderValue(true);
			SetSelect();
		}

		/// <summary>
		/// The slider's maximum follows the available count. With setDefault, the placeholder's
		/// saved Count wins, clamped to the count. Otherwise the default is 1, or 20% once the
		/// count is 10 or more: 10 gives 2, and 37 gives 7 (7.4 truncated). Only units enable the
		/// slider.
		/// </summary>
		private void ValidateSliderValue(bool setDefault = false)
		{
			if (Target.Selected >= 0)
			{
				FightItemInfo info = _currentCollection[Target.Selected];
				Target.SliderMax = info.Count;
				if (setDefault)
				{
					int? count = Target.GetPlaceholder(Target.Selected).Count;
					int value = 1;
					if (count != null)
						value = Math.Min(count.Value, info.Count);
					else if (info.Count >= 10)
						value = Math.Max(1, (int)(info.Count * 0.2f));
					
					Target.Slider = value;
				}
				Target.SliderValue = Target.Count.ToString();
				Target.SliderEnabled = info.ItemType == FightItemInfo.FightItemType.Unit;
				Target.SaveCount();
				ValidateMinusPlusButtons();
			}
			else
			{
				Target.SliderEnabled = false;
			}
		}

		private AsyncSprite GetIcon(FightItemInfo info)
		{
			switch (info.ItemType)
			{
				case FightItemInfo.FightItemType.Hero:
					return _spriteManager.GetSprite(_unitRecordMap.GetById(info.Id).GetLevelInfo(info.Level).prefabQuestIcon);
				case FightItemInfo.FightItemType.Unit:
					return _spriteManager.GetSprite(_unitRecordMap.GetById(info.Id).GetLevelInfo(info.Level).prefabInfo);
				case FightItemInfo.FightItemType.Spell:
					return _spriteManager.GetSprite(_spellRecordMap.GetById(info.Id).GetLevel(info.Level).prefabShop);
			}
			// Any other item type gets no icon.
			return null;
		}

		/// <summary>
		/// The timer shows only while the remaining time is a positive number. A hero's hp comes
		/// from the live hero object when one exists, otherwise from its stored hp over its
		/// maximum, and otherwise 0. placeholderIndex counts every item, not just heroes, so it
		/// matches the placeholder position.
		/// </summary>
		private void FightLogicOnFightStep(int i)
		{
			Target.TimeEnbaled = !float.IsNaN(_battleLogic.BattleRemainingTime) && _battleLogic.BattleRemainingTime > 0;
			Target.Time = _timeFormat.BuildFormat(_battleLogic.BattleRemainingTime, false, true, true, true, true);
			int placeholderIndex = 0;
			foreach (FightItemInfo info in _currentCollection)
			{
				if (info.ItemType == FightItemInfo.FightItemType.Hero)
				{
					FightUnitMediator hero = _battleLogic.GetAttackerHero(info.Id, info.OwnerId);
					if (hero != null)
						Target.UpdateHeroHpPercent(placeholderIndex, hero.HitpointsPercent);
					else if (info.Count > 0)
						Target.UpdateHeroHpPercent(placeholderIndex, (float) info.HeroHp / HeroTotalHp(info));
					else
						Target.UpdateHeroHpPercent(placeholderIndex, 0);
				}

				placeholderIndex++;
			}

			// The squads text appears only when alive squads exceed 80% of the maximum. With a
			// maximum of 50, 41 alive gives 0.82 and shows "9 squads". 40 alive gives exactly 0.8,
			// so the text is empty.
			int squadLeft = Math.Min(_fightLogic.CountAliveSquads, _maxAvailableSquads);
			string squadLeftValue = (float)squadLeft / _maxAvailableSquads > 0.8 ? string.Format("{0} {1}", _maxAvailableSquads - _fightLogic.CountAliveSquads, _localizationManager.Get("squads")) : string.Empty;
			Target.SquadsLeft = squadLeftValue;
		}

		private void TargetOnSlider(float f)
		{
			int index = Target.Selected;
			if (index >= 0)
			{
				ValidateSliderValue();
				SetSelect();
			}
		}

		/// <summary>
		/// Selects the given index and applies the default amount from ValidateSliderValue(true).
		/// </summary>
		private void TargetOnMax(int index)
		{
			Target.Select(index);
			ValidateSliderValue(true);
			Target.SaveCount();
			SetSelect();
		}

		/// <summary>
		/// The USER button switches the view to the Clan state and lists only items that the
		/// attacker does not own.
		/// </summary>
		private void TargetOnUser()
		{
			Target.SetState(HUDEnemyBattleView.States.Clan);
			_isUserState = false;
			UpdatePlaceholders();
		}

		private void TargetOnClan()
		{
			Target.SetState(HUDEnemyBattleView.States.My);
			_isUserState = true;
			UpdatePlaceholders();
		}

		/// <summary>
		/// Sends the selected item and amount to the battle logic, or null and 0 when nothing is
		/// selected.
		/// </summary>
		private void SetSelect()
		{
			int index = Target.Selected;
			if (index >= 0)
				_battleLogic.Select(_currentCollection[index], Target.Count);
			else
				_battleLogic.Select(null, 0);
		}

		public HUDEnemyBattleView Target { get; set; }

		#endregion

		public void Dispose()
		{
		}
	}
}
