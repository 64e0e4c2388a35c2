/*
 * Backs the warning window shown before moving the player's base to new coordinates. Each refresh
 * asks MapMoveBaseManager which conditions hold at the target, marks the Move button available
 * only when all of them do, and writes each condition into its fixed view slot. Refreshes rerun
 * whenever garrisons, marches, reinforcements or clan assaults change, until ClearData
 * unsubscribes on close intent or unmediate. A condition's own button closes this window and opens
 * the screen that deals with that condition. Move re-checks the conditions and then either queues
 * the buy-and-use action or reports the first failure.
 */
using System.Linq;
using Injection;
using Managers;
using Map;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.UI.Views;
using Records.Initialization;

namespace Pirates.UI.Mediators
{
	public class MapMoveBaseConditionMediator : BaseWindowMediator<MapMoveBaseConditionView>
	{
		[Inject]
		private LocalizationManager _localizationManager;
		[Inject]
		private MapMoveBaseManager _mapMoveBaseManager;
		[Inject]
		private INotificationManager _notificationManager;
		[Inject]
		private ActionManager _actionManager;
		[Inject]
		private MapUserMarchManager _marchManager;
		
		public override void Mediate(object value)
		{
			base.Mediate(value);
			Target.MOVE += TargetOnMove;
			Target.CANCEL += TargetOnCancel;
			Target.CONDITION += TargetOnCondition;
		}

		public override void UnMediate()
		{
			Target.MOVE -= TargetOnMove;
			Target.CANCEL -= TargetOnCancel;
			Target.CONDITION -= TargetOnCondition;
			ClearData();
			base.UnMediate();
		}

		/// <summary>
		/// Null when the window was opened with data of another type; Coords, ServerId and Item
		/// reads then throw.
		/// </summary>
		public MapMoveBaseConditionWindowData Data
		{
			get { return base.Data as MapMoveBaseConditionWindowData; }
		}

		public override void ShowStart()
		{
			base.ShowStart();
			UpdateData();
		}

		protected override void OnIntentClose()
		{
			ClearData();
			base.OnIntentClose();
		}

		private void ClearData()
		{
			_marchManager.Garrisons.GARRISONS_CHANGED -= UpdateData;
			_marchManager.Marches.MARCHES_CHANGED -= UpdateData;
			_marchManager.Reinforcements.REINFORCEMENTS_CHANGED -= UpdateData;
			_marchManager.ClanAssaults.MARCHES_CHANGED -= UpdateData;
		}

		private void UpdateData()
		{
			// Handlers are added on every refresh; each event keeps one copy of a handler, and
			// ClearData is what removes them.
			_marchManager.Garrisons.GARRISONS_CHANGED += UpdateData;
			_marchManager.Marches.MARCHES_CHANGED += UpdateData;
			_marchManager.Reinforcements.REINFORCEMENTS_CHANGED += UpdateData;
			_marchManager.ClanAssaults.MARCHES_CHANGED += UpdateData;

			// An empty condition list makes All return true, so the Move button would be shown as
			// available.
			var conditions = _mapMoveBaseManager.AvailableMove(Data.Coords);
			Target.MoveButtonAvailable = conditions.All(c => c.Condition);
			Target.TitleLabel = _localizationManager.Get("warning");
			Target.SubTitle = _localizationManager.Get(UIText.MAP_BASE_MOVE_CONDITIONS_HINT);
			Target.MoveButton = _localizationManager.Get(UIText.Move);
			Target.CancelButton = _localizationManager.Get(UIText.Close);
			// Each type has a fixed slot: garrison 1, march 2, storm 3, support 4. Types outside
			// these four are skipped, and a slot with no matching condition keeps whatever the
			// view last held.
			foreach (var condition in conditions)
				switch (condition.Type)
				{
					case MapMoveConditionType.NoGarrison:
						Target.Condition1 = condition.Condition;
						Target.ConditionText1 = _localizationManager.Get(condition.Description);
						Target.ConditionButton1 = _localizationManager.Get(UIText.Move);
						Target.ConditionType1 = condition.Type;
						break;
					case MapMoveConditionType.NoMarch:
						Target.Condition2 = condition.Condition;
						Target.ConditionText2 = _localizationManager.Get(condition.Description);
						Target.ConditionButton2 = _localizationManager.Get(UIText.Move);
						Target.ConditionType2 = condition.Type;
						break;
					case MapMoveConditionType.NoStorm:
						Target.Condition3 = condition.Condition;
						Target.ConditionText3 = _localizationManager.Get(condition.Description);
						Target.ConditionButton3 = _localizationManager.Get(UIText.Move);
						Target.ConditionType3 = condition.Type;
						break;
					case MapMoveConditionType.NoSupport:
						Target.Condition4 = condition.Condition;
						Target.ConditionText4 = _localizationManager.Get(condition.Description);
						Target.ConditionButton4 = _localizationManager.Get(UIText.Move);
						Target.ConditionType4 = condition.Type;
						break;
				}
		}

		/// <summary>
		/// Closes this window first, then routes by type. Garrison and march open the matching tab
		/// of the pool window, storm queues the action that opens the player's assault window, and
		/// support opens the reinforcement window.
		/// </summary>
		private void TargetOnCondition(MapMoveConditionType type)
		{
			Close(false);
			switch (type)
			{
				case MapMoveConditionType.NoGarrison:
					_windowManager.Open(true, WindowId.POOL_MARCH_GARRISON, new PoolMarchGarrisonsWindowData(PoolMarchGarrisonsTab.Garrison));
					break;
				case MapMoveConditionType.NoMarch:
					_windowManager.Open(true, WindowId.POOL_MARCH_GARRISON, new PoolMarchGarrisonsWindowData(PoolMarchGarrisonsTab.March));
					break;
				case MapMoveConditionType.NoStorm:
					_actionManager.AddAction(new ActionOpenMyAssaultWindow());
					break;
				case MapMoveConditionType.NoSupport:
					_windowManager.Open(true, WindowId.REINFORCEMENT, null);
					break;
			}
		}

		private void TargetOnCancel()
		{
			Back();
		}

		private void TargetOnMove()
		{
			// Conditions are recomputed at click time, so a change since the last refresh still
			// blocks the move.
			var conditions = _mapMoveBaseManager.AvailableMove(Data.Coords);
			if (conditions.All(c => c.Condition))
			{
				Close(false);
				// Item id and level come from the window data's item record; the coordinates and
				// server id pass through unchanged.
				_actionManager.AddAction(new ActionMapBuyAndUseChangeCoords(Data.Item.id, Data.Item.level, Data.Coords,
					Data.ServerId));
			}
			else
			{
				foreach (var condition in conditions)
				{
					if (condition.Condition == false)
					{
						// Закидываем в уведомление первую ошибку
						_notificationManager.NotifyError(_localizationManager.Get(condition.Description));
						break;
					}
				}
			}
		}
	}
}
