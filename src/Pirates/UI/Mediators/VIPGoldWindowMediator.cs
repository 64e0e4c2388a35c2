/*
 * Fills the VIP window for the gold tier from _vipManager. Open builds the full content for the
 * player's own gold progress, hooks the view's events and the timer tick, and preselects level 1
 * for silver players. SetLevelData rebuilds the level-specific part when another level is chosen.
 * Both paths set the increase button text last.
 */
using System.Collections.Generic;

using UnityEngine;

using Pirates.UI.Entity;
using Pirates.Managers;

using Types;

namespace Pirates.UI.Mediators 
{
	public class VIPGoldWindowMediator : VIPWindowMediator 
	{
		#region Protected
		protected override void Open()
		{
			if (_vipManager == null)
			{
				return;
			}
			
			VIPWindowEntity data = new VIPWindowEntity ();
			data.vipType = _vipManager.VIPType;
			data.extendTime = (int)_vipManager.RemainingTime;
			
			// Players not yet on gold are placed at level 0 of the gold track, and their points
			// are zeroed below in the same way.
			int currentLevel = _vipManager.VIPType == VIPType.Gold ? _vipManager.Level : 0;
			
			data.currentLevel = currentLevel;
			data.levelCount = _vipManager.MaxGoldLevels;
			// True only for a silver player sitting exactly on the last silver level.
			data.IsSilverCompleateAndGoldNotActivated = _vipManager.VIPType == VIPType.Silver && _vipManager.Level == _vipManager.MaxSilverLevels;
			
			int points = _vipManager.VIPType == VIPType.Gold ? _vipManager.Points : 0;
			
			data.currrentPoints = points;
			data.minPoints = _vipManager.GetPointsForLevel(currentLevel, VIPType.Gold);
			// The bar runs from this level's threshold to the next one, e.g. level 3 of 10 uses
			// points for 3 and 4; at the cap both ends use the cap level.
			data.maxPoints = _vipManager.GetPointsForLevel(currentLevel >= _vipManager.MaxGoldLevels ? currentLevel : currentLevel + 1, VIPType.Gold);
			data.ActivateButtonLbl = _vipManager.IsActive ? _vipEntitys.VipExtend : _vipEntitys.VipActivate;
			data.GoldMaxLevel = _vipManager.MaxGoldLevels;
			data.SilverMaxLevel = _vipManager.MaxSilverLevels;
			data.ToGoldStatusCost = GetGoldStatusTransitionCost ();
			
			SetEnteranceData(data);

			data.items = new List<VIPBonusItemEntity> ();
			
			data.items = GetBonuses (VIPType.Gold, currentLevel);
			
			List<AsyncSprite> sprites = new List<AsyncSprite> (20);
			for (int i = 1; i <= data.levelCount; i++) 
			{
				sprites.Add (GetSprite (i));
			}

			Target.SetContent (data);

			Target.ACTIVATE += new System.Action(ActivateHandler);
			Target.LEVEL_UP += new System.Action(LevelupHandler);
			Target.EXTEND_STATUS += new System.Action(ExtendHandler);
			Target.TOGGLE_SELECT += new System.Action<int>(ToggleHandler);

			// The tick is subscribed only while time remains, but TickHandler is still called once
			// right away so the timer display is filled either way.
			if (_vipManager.RemainingTime > 0)
			{
				_timerManager.TICK += TickHandler;
			}

			TickHandler();

			SetIncreaseButtonText();

			// At the top gold level the completion handling runs for the current VIP type.
			if (_vipManager.IsGoldMaxLevel) 
			{
				CompleateHandler(_vipManager.VIPType);
			}

			// Silver players get the view's default level selected and the data for gold level 1
			// loaded over the content set above.
			if(_vipManager.VIPType == VIPType.Silver)
			{
				Target.ActivateDefaultLevel();

				SetLevelData (1);
			}
		}
		
		/// <summary>
		/// Unlike Open, the points range and bonuses follow the selected level, while currentLevel
		/// and levelCount still come from the manager's own Level and MaxLevelsCount; points stay 0
		/// unless the player is on gold.
		/// </summary>
		protected override void SetLevelData(int level)
		{

			if (_vipManager == null)
			{
				return;
			}
			
			VIPWindowEntity data = new VIPWindowEntity ();
			data.vipType = _vipManager.VIPType;
			data.extendTime = (int)_vipManager.RemainingTime;
			
			data.currentLevel = _vipManager.Level;
			data.levelCount = _vipManager.MaxLevelsCount;
			
			int points = _vipManager.VIPType != VIPType.Gold ? 0 : _vipManager.Points;
			
			data.currrentPoints = points;
			data.minPoints = _vipManager.GetPointsForLevel(level, VIPType.Gold);
			data.maxPoints = _vipManager.GetPointsForLevel(level >= _vipManager.MaxLevelsCount ? level : level + 1, VIPType.Gold);
			data.ActivateButtonLbl = _vipManager.IsActive ? _vipEntitys.VipExtend : _vipEntitys.VipActivate;
			data.GoldMaxLevel = _vipManager.MaxGoldLevels;
			data.SilverMaxLevel = _vipManager.MaxSilverLevels;
			
			data.items = new List<VIPBonusItemEntity> ();
			
			data.items = GetBonuses (VIPType.Gold, level);
			
			SetEnteranceData (data);

			Target.SetLevelContent(data);

			SetIncreaseButtonText();
		}

		#endregion
		
		#region Private
		/// <summary>
		/// A silver player at Level equal to MaxLevelsCount gets the gold purchase text; every
		/// other case gets the level-up text.
		/// </summary>
		private void SetIncreaseButtonText()
		{
			bool toGold = (_vipManager.VIPType == VIPType.Silver) && (_vipManager.Level == _vipManager.MaxLevelsCount);

			Target.SetIncreaseButtonText = toGold ? _vipEntitysProp.VipGoldBuy : _vipEntitysProp.VipLevelUp;
		}
		#endregion
	}
}
