/*
 * Drives a three-tab window that shows troops at base and arriving reinforcements, the user's own
 * and enemy marches, and garrisons. Mediate must run before ShowStart, because every rebuild and
 * progress update goes through the CampaignLogic created there. ShowStart creates fresh tab models
 * and subscribes to the troops manager, the march manager and the timer, and HideStart undoes all
 * of it. Switching tabs rebuilds that tab's model and assigns it to Target.Model, while manager
 * events update the same model instances in place. Most click handlers first store the current tab
 * in the window data, which the next ShowStart reads back, and then open another window or queue
 * an action.
 */
using System.Collections.Generic;
using System.Linq;

using Core;
using Map;
using Pirates.Managers.Actions;
using Managers;
using Injection;
using Locations.Components;
using Utilities;

using UnityEngine;

using Pirates.UI.Models;
using Pirates.UI.Views;
using Pirates.Managers;
using Pirates.UI.Windows;
using Pirates.UI.WindowsData;
using Pirates.Types;

namespace Pirates.UI.Mediators
{
	public sealed class PoolMarchGarrisonsMediator : LocalizedWindowMediator<PoolMarchGarrisonsView>, IObserver
	{
		#region Injection data

		[Inject] private TroopsManager _troopsManager;
		[Inject] private MapUserMarchManager _mapUserMarchManager;
		[Inject] private ITimer _timer;
		[Inject] private IInjector _injector;
		[Inject] private ActionManager _actionManager;

		#endregion

		#region Data

		/// <summary>
		/// Created once in Mediate and shared by every converter and progress update below.
		/// </summary>
		private CampaignLogic _logic;
		/// <summary>
		/// These three models are created anew on each ShowStart. The tab views and the event
		/// handlers share these same instances until HideStart detaches them from the views.
		/// </summary>
		private PoolModel _poolModel;
		private MarchesModel _marchesModel;
		private GarrisonsModel _garrisonsModel;
		private PoolMarchGarrisonsBubbleMediator _bubbleMediator;

		#endregion

		public PoolMarchGarrisonsMediator () { }

		/// <summary>
		/// The as cast yields null when Data holds another type, so ShowStart and the click
		/// handlers that read or set SelectedTab need the window to be opened with
		/// PoolMarchGarrisonsWindowData.
		/// </summary>
		private PoolMarchGarrisonsWindowData WindowData
		{
			get { return Data as PoolMarchGarrisonsWindowData; }
		}

		/// <summary>
		/// Subscriptions to view events made here last for the mediator's whole life, unlike the
		/// data subscriptions, which ShowStart and HideStart add and remove on every show.
		/// </summary>
		public override void Mediate ( object value )
		{
			base.Mediate ( value );

			_logic = new CampaignLogic ();
			_injector.Inject ( _logic );

			_bubbleMediator = new PoolMarchGarrisonsBubbleMediator ();
			_injector.Inject ( _bubbleMediator );
			_bubbleMediator.Mediate ( Target.bubbleView );

			Target.TAB_INDEX_CHANGED += OnTabIndexChanged;

			Target.PoolTabView.ON_INFO_CLICK += OnPoolInfoClick;

			Target.MarchTabView.ON_BTN_INFO_CLICK += OnMarchInfoClick;
			Target.MarchTabView.ON_DETAILS_CLICK += OnMarchDetailsClick;
			Target.MarchTabView.ON_ENEMY_DETAILS_CLICK += OnEnemyMarchDetailsClick;
			Target.MarchTabView.ON_ACCELERATE_CLICK += OnMarchAccelerateClick;
			Target.MarchTabView.ON_CANCEL_CLICK += OnMarchCancelClick;
			Target.MarchTabView.ON_AUTO_ATTACK_CLICK += OnAutoAttackClick;

			Target.GarrisonsTabView.ON_DETAILS_CLICK += OnGarrisonDetailsClick;
			Target.GarrisonsTabView.ON_CANCEL_CLICK += OnGarrisonCancelClick;
			Target.GarrisonsTabView.ON_COORDINATES_CLICK += OnCoordinatesClick;
		}

		/// <summary>
		/// Every handler added in Mediate is removed here, so a mediator that has been released no
		/// longer receives clicks from the view.
		/// </summary>
		public override void UnMediate ()
		{
			base.UnMediate ();

			_bubbleMediator.UnMediate ();

			Target.TAB_INDEX_CHANGED -= OnTabIndexChanged;

			Target.PoolTabView.ON_INFO_CLICK -= OnPoolInfoClick;

			Target.MarchTabView.ON_BTN_INFO_CLICK -= OnMarchInfoClick;
			Target.MarchTabView.ON_DETAILS_CLICK -= OnMarchDetailsClick;
			Target.MarchTabView.ON_ENEMY_DETAILS_CLICK -= OnEnemyMarchDetailsClick;
			Target.MarchTabView.ON_ACCELERATE_CLICK -= OnMarchAccelerateClick;
			Target.MarchTabView.ON_CANCEL_CLICK -= OnMarchCancelClick;
			Target.MarchTabView.ON_AUTO_ATTACK_CLICK -= OnAutoAttackClick;

			Target.GarrisonsTabView.ON_DETAILS_CLICK -= OnGarrisonDetailsClick;
			Target.GarrisonsTabView.ON_CANCEL_CLICK -= OnGarrisonCancelClick;
			Target.GarrisonsTabView.ON_COORDINATES_CLICK -= OnCoordinatesClick;
		}

		/// <summary>
		/// Data subscriptions are added here rather than in Mediate, so a hidden window does no
		/// rebuild work on manager events or timer ticks.
		/// </summary>
		public override void ShowStart ()
		{
			base.ShowStart ();

			_poolModel = new PoolModel ();
			_garrisonsModel = new GarrisonsModel ();
			_marchesModel = new MarchesModel ();

			Target.PoolTabView.Model = _poolModel;
			Target.GarrisonsTabView.Model = _garrisonsModel;
			Target.MarchTabView.Model = _marchesModel;

			Target.SelectedTab = WindowData.SelectedTab;

			_troopsManager.TroopsOnBase.Reset ();
			_troopsManager.TroopsInReinforcement.Reset ();

			_troopsManager.TroopsOnBase.AddObserver ( this );
			_troopsManager.TroopsInReinforcement.AddObserver ( this );

			// Own and enemy marches share one rebuild handler for list changes. Changes to a
			// single march are split: an own march arrives as MarchData, but an enemy march
			// arrives only as an id.
			_mapUserMarchManager.Marches.MARCHES_CHANGED += OnMarchesChanged;
			_mapUserMarchManager.Marches.MARCH_CHANGED += OnMarchChanged;

			_mapUserMarchManager.EnemyMarches.MARCHES_CHANGED += OnMarchesChanged;
			_mapUserMarchManager.EnemyMarches.MARCH_CHANGED += OnEnemyMarchChanged;

			_mapUserMarchManager.Garrisons.GARRISONS_CHANGED += OnGarrisonsChanged;
			_mapUserMarchManager.Garrisons.GARRISON_CHANGED += OnGarrisonChanged;

			_timer.TICK += OnTimerTick;
		}

		/// <summary>
		/// Removes exactly what ShowStart added, then clears the view models. The old model
		/// instances stay stale until the next ShowStart replaces them.
		/// </summary>
		public override void HideStart ()
		{
			base.HideStart ();

			_troopsManager.TroopsOnBase.RemoveObserver ( this );
			_troopsManager.TroopsInReinforcement.RemoveObserver ( this );

			_mapUserMarchManager.Marches.MARCHES_CHANGED -= OnMarchesChanged;
			_mapUserMarchManager.Marches.MARCH_CHANGED -= OnMarchChanged;

			_mapUserMarchManager.EnemyMarches.MARCHES_CHANGED -= OnMarchesChanged;
			_mapUserMarchManager.EnemyMarches.MARCH_CHANGED -= OnEnemyMarchChanged;

			_mapUserMarchManager.Garrisons.GARRISONS_CHANGED -= OnGarrisonsChanged;
			_mapUserMarchManager.Garrisons.GARRISON_CHANGED -= OnGarrisonChanged;

			_timer.TICK -= OnTimerTick;

			Target.PoolTabView.Model = null;
			Target.GarrisonsTabView.Model = null;
			Target.MarchTabView.Model = null;
		}

		#region pool

		/// <summary>
		/// The lookup table is rebuilt on each call. A tab value that is not one of the three keys
		/// throws KeyNotFoundException. For example, choosing Garrison runs UpdateGarrisonsData,
		/// and the _garrisonsModel it returns becomes Target.Model.
		/// </summary>
		private void OnTabIndexChanged ( PoolMarchGarrisonsTab selectedTabIndex )
		{
			var handlers = new Dictionary<PoolMarchGarrisonsTab, System.Func<PoolMarchGarrisonModel>> ()
			{
				{ PoolMarchGarrisonsTab.Pool, UpdatePoolData },
				{ PoolMarchGarrisonsTab.March, UpdateMarchesData },
				{ PoolMarchGarrisonsTab.Garrison, UpdateGarrisonsData },
			};

			PoolMarchGarrisonModel model = handlers [selectedTabIndex] ();

			Target.Model = model;
		}

		/// <summary>
		/// Rebuilds the pool model from the troops manager each time. When either Data array is
		/// null, its list is left empty rather than failing.
		/// </summary>
		private PoolMarchGarrisonModel UpdatePoolData ()
		{
			_poolModel.GeneralNumbersLabel = string.Format ( "{0}:", _localizationManager.Get ( "troops_all" ) );
			_poolModel.Hint = _localizationManager.Get ( "your_troops_hint" );

			// troops on base
			_poolModel.Troops.Clear ();
			if ( _troopsManager.TroopsOnBase.Data != null )
			{
				_poolModel.Troops.AddRange ( _logic.ConvertTroops ( _troopsManager.TroopsOnBase.Data ) );
			}

			// reinforcements
			_poolModel.Reinforcements.Clear ();
			if ( _troopsManager.TroopsInReinforcement.Data != null )
			{
				_poolModel.Reinforcements.AddRange ( System.Array.ConvertAll ( _troopsManager.TroopsInReinforcement.Data, ConvertReinforcement ) );
			}
			// Reinforcements are put in ArrivedTime order before the total is computed. The order
			// does not change the sum.
			_poolModel.Reinforcements.SortBy ( temp => temp.ArrivedTime );

			_poolModel.GeneralNumbersCount = GetTotalTroopsCount ();

			_poolModel.SetChanged ();
			return _poolModel;
		}

		/// <summary>
		/// Adds the troop counts at base to the CountTroops of each reinforcement. For example, 5
		/// and 3 at base plus one reinforcement of 4 gives 12, and a sum of 0 becomes null.
		/// </summary>
		private int? GetTotalTroopsCount ()
		{
			int count = _poolModel.Troops.Sum ( temp => temp.Info.Count );
			count += _poolModel.Reinforcements.Sum ( temp => temp.CountTroops );

			return count == 0 ? (int?)null : count;
		}

		/// <summary>
		/// CountTroops is summed from the converted troops, so it always matches the list that is
		/// shown. That list is then put in Id order.
		/// </summary>
		private ReinforcementMarchModel ConvertReinforcement ( Pirates.Managers.Data.ReinforcementMarchData data )
		{
			ReinforcementMarchModel result = new ReinforcementMarchModel ();

			result.SenderName = data.SenderName;
			result.ArrivedTime = data.ArrivedTime;
			result.Troops.AddRange ( _logic.ConvertTroops ( data.Troops ) );
			result.CountTroops = result.Troops.Sum ( temp => temp.Info.Count );

			result.Troops.SortBy ( temp => temp.Id );

			return result;
		}

		/// <summary>
		/// Called by both troop observables. It rebuilds the pool model whatever tab is selected,
		/// and it relies on SetChanged on the shared instance instead of reassigning Target.Model.
		/// </summary>
		public void OnObjectChanged ( Observable observable )
		{
			UpdatePoolData ();
		}

		#endregion

		#region march

		/// <summary>
		/// Own marches are ordered by CreatedTime. Enemy marches are ordered by CreatedTime +
		/// DurationTime: one created at 100 lasting 50 (key 150) comes before one created at 120
		/// lasting 60 (key 180).
		/// </summary>
		private PoolMarchGarrisonModel UpdateMarchesData ()
		{
			_marchesModel.GeneralNumbersLabel = string.Format ( "{0}:", _localizationManager.Get ( "troops_march" ) );
			_marchesModel.Hint = _localizationManager.Get ( "marches_hint" );

			// marches
			_marchesModel.Marches.Clear ();

			var userMarches = _mapUserMarchManager.Marches.GetAllMarches ();
			if ( userMarches != null )
			{
				_marchesModel.Marches.AddRange ( userMarches.ConvertAll ( ConvertMarch ) );
			}

			_marchesModel.Marches.SortBy ( temp => temp.CreatedTime );

			// enemy marches
			_marchesModel.EnemyMarches.Clear ();

			var enemyMarches = _mapUserMarchManager.EnemyMarches.GetAllMarches ();
			if ( enemyMarches != null )
			{
				_marchesModel.EnemyMarches.AddRange ( enemyMarches.ConvertAll ( ConvertEnemyMarch ) );
			}

			_marchesModel.EnemyMarches.SortBy ( temp => temp.CreatedTime + temp.DurationTime );

			// general numbers count
			UpdateGeneralNumbersCount ();

			_marchesModel.SetChanged ();

			return _marchesModel;
		}

		/// <summary>
		/// Only own marches count toward the total, so enemy troops are never added in. The total
		/// becomes null only when both lists are empty. With no own marches but one enemy march,
		/// the total stays 0.
		/// </summary>
		private void UpdateGeneralNumbersCount ()
		{
			_marchesModel.GeneralNumbersCount = _marchesModel.Marches.Sum ( temp => temp.CountUnits );

			if ( _marchesModel.GeneralNumbersCount == 0 &&
			     _marchesModel.EnemyMarches.Count == 0 &&
			     _marchesModel.Marches.Count == 0 )
			{
				_marchesModel.GeneralNumbersCount = null;
			}
		}

		/// <summary>
		/// ConvertMarch and ConvertEnemyMarch build a model with the data's Id, then let
		/// CampaignLogic.UpdateMarch fill it in, which is the same path that later in-place updates
		/// use.
		/// </summary>
		private MarchModel ConvertMarch ( MarchData data )
		{
			var result = new MarchModel ( data.Id );

			_logic.UpdateMarch ( result, data );

			return result;
		}

		private EnemyMarchModel ConvertEnemyMarch ( EnemyMarchData data )
		{
			var result = new EnemyMarchModel ( data.Id );

			_logic.UpdateMarch ( result, data );

			return result;
		}

		/// <summary>
		/// Updates the model in place. A march that is not yet in the list is ignored until
		/// MARCHES_CHANGED rebuilds the whole tab.
		/// </summary>
		private void OnMarchChanged ( MarchData march )
		{
			MarchModel marchModel = _marchesModel.Marches.FirstOrDefault ( temp => temp.Id.Equals ( march.Id ) );
			if ( marchModel != null )
			{
				_logic.UpdateMarch ( marchModel, march );
			}
		}

		/// <summary>
		/// The event carries only an id, so the data is looked up again. The update is skipped when
		/// either the data or the model is missing.
		/// </summary>
		private void OnEnemyMarchChanged ( int marchId )
		{
			var enemyMarch = _mapUserMarchManager.EnemyMarches.GetMarch ( marchId );
			var model = _marchesModel.EnemyMarches.FirstOrDefault ( temp => temp.Id.Equals ( marchId ) );

			if ( model != null && enemyMarch != null )
			{
				_logic.UpdateMarch ( model, enemyMarch );
			}
		}

		private void OnMarchesChanged ()
		{
			UpdateMarchesData ();
		}

		/// <summary>
		/// Progress advances only on the tab that is visible. A march for which UpdateMarchProgress
		/// returns false is collected and removed after both loops, because removing from a List
		/// inside its own foreach would throw InvalidOperationException.
		/// </summary>
		private void OnTimerTick ()
		{
			if ( Target.SelectedTab == PoolMarchGarrisonsTab.March )
			{
				// Ids from both lists go into one set, and each RemoveAll below drops any of its
				// entries whose id is in that set.
				HashSet<int> deletedMarches = new HashSet<int> ();

				foreach ( var march in _marchesModel.Marches )
				{
					if ( !_logic.UpdateMarchProgress ( march ) )
					{
						deletedMarches.Add ( march.Id );
					}
				}


				foreach ( var march in _marchesModel.EnemyMarches )
				{
					if ( !_logic.UpdateMarchProgress ( march ) )
					{
						deletedMarches.Add ( march.Id );
					}
				}

				// The count is recomputed and SetChanged is raised only when something was
				// actually removed.
				if ( deletedMarches.Count > 0 )
				{
					_marchesModel.Marches.RemoveAll ( temp => deletedMarches.Contains ( temp.Id ) );
					_marchesModel.EnemyMarches.RemoveAll ( temp => deletedMarches.Contains ( temp.Id ) );

					UpdateGeneralNumbersCount ();
					_marchesModel.SetChanged ();
				}
			}

			if ( Target.SelectedTab == PoolMarchGarrisonsTab.Garrison )
			{
				foreach ( var garrison in _garrisonsModel.Garrisons )
				{
					// Garrisons without running progress are skipped.
					if ( garrison.GarrisonProgress.HasProgress )
					{
						_logic.UpdateGarrisonProgress ( garrison );
					}
				}
			}
		}

		#endregion

		#region garrison

		/// <summary>
		/// This label has no trailing colon, unlike the pool and march labels. A total of 0 becomes
		/// null whether or not there are any garrisons.
		/// </summary>
		private PoolMarchGarrisonModel UpdateGarrisonsData ()
		{
			_garrisonsModel.GeneralNumbersLabel = _localizationManager.Get ( "troops_garrisons" );
			_garrisonsModel.Hint = _localizationManager.Get ( "garrisons_hint" );

			// garrisons
			_garrisonsModel.Garrisons.Clear ();

			var garrisons = _mapUserMarchManager.Garrisons.GetAllGarrisons ();
			if ( garrisons != null )
			{
				_garrisonsModel.Garrisons.AddRange ( garrisons.ConvertAll ( ConvertGarrison ) );
			}

			_garrisonsModel.GeneralNumbersCount = _garrisonsModel.Garrisons.Sum ( temp => temp.CountUnits );

			if ( _garrisonsModel.GeneralNumbersCount == 0 )
			{
				_garrisonsModel.GeneralNumbersCount = null;
			}

			_garrisonsModel.Garrisons.SortBy ( temp => temp.CreatedTime );

			_garrisonsModel.SetChanged ();
			return _garrisonsModel;
		}

		private GarrisonModel ConvertGarrison ( MapCampaignData data )
		{
			var result = new GarrisonModel ( data.Id );

			_logic.UpdateGarrison ( result, data );

			return result;
		}

		private void OnGarrisonsChanged ()
		{
			UpdateGarrisonsData ();
		}

		/// <summary>
		/// Updates the matching garrison in place. An id not yet in the list is ignored until
		/// GARRISONS_CHANGED rebuilds it.
		/// </summary>
		private void OnGarrisonChanged ( MapCampaignData data )
		{
			GarrisonModel garrisonModel = _garrisonsModel.Garrisons.FirstOrDefault ( temp => temp.Id.Equals ( data.Id ) );
			if ( garrisonModel != null )
			{
				_logic.UpdateGarrison ( garrisonModel, data );
			}
		}

		#endregion

		#region march garrison actions

		private void OnMarchInfoClick ( MarchModel model )
		{
			WindowData.SelectedTab = PoolMarchGarrisonsTab.March;

			_windowManager.Open ( true, WindowId.MARCH_GARRISON_DETAIL, new MarchGarrisonsDetailsWindowData ( model.Id ) );
		}

		void OnPoolInfoClick ( TroopModel model )
		{
			MVC.Log.NotImplementedException ();
		}

		private void OnMarchDetailsClick ( MarchModel model )
		{
			WindowData.SelectedTab = PoolMarchGarrisonsTab.March;

			_windowManager.Open ( true, WindowId.MARCH_GARRISON_DETAIL, new MarchGarrisonsDetailsWindowData ( model.Id ) );
		}

		private void OnEnemyMarchDetailsClick ( EnemyMarchModel model )
		{
			WindowData.SelectedTab = PoolMarchGarrisonsTab.March;

			_windowManager.Open ( true, WindowId.ENEMY_MARCH_DETAIL, new EnemyMarchDetailsWindowData ( model ) );
		}

		/// <summary>
		/// Builds a MarchProgressLogic from the march's info, injects it, and then queues an
		/// AccelerationAction that also carries this window's Data and its Id as an int.
		/// </summary>
		private void OnMarchAccelerateClick ( MarchModel model )
		{
			WindowData.SelectedTab = PoolMarchGarrisonsTab.March;

			var logic = new MarchProgressLogic ( model.MarchInfo, false );
			_injector.Inject ( logic );

			_actionManager.AddAction ( new AccelerationAction ( model.Id, GameObjectType.March, GameActionType.Undefined,
				logic, Data, (int)Id ) );
		}

		private void OnMarchCancelClick ( MarchModel model )
		{
			WindowData.SelectedTab = PoolMarchGarrisonsTab.March;

			_windowManager.Open ( WindowId.MARCH_CANCEL, new MarchCancelUpPopupWindowData ( model.Id ) );
		}

		private void OnAutoAttackClick ( MarchModel model )
		{
			// The flag is flipped locally first so the view updates at once. Then the matching
			// fight mode, Fast for auto-attack and WithUser otherwise, is sent to the manager.
			model.MarchInfo.IsAutoAttack = !model.IsAutoAttack;
			model.SetChanged ();

			MarchFightMode mode = model.IsAutoAttack ? MarchFightMode.Fast : MarchFightMode.WithUser;
			_mapUserMarchManager.ChangeFightMode ( model.Id, mode );
		}

		private void OnGarrisonDetailsClick ( GarrisonModel model )
		{
			WindowData.SelectedTab = PoolMarchGarrisonsTab.Garrison;

			_windowManager.Open ( true, WindowId.MARCH_GARRISON_DETAIL, new MarchGarrisonsDetailsWindowData ( model.Id ) );
		}

		/// <summary>
		/// Cancellation is queued as an action. When it succeeds, OnGarrisonCancelSuccess receives
		/// the march id.
		/// </summary>
		private void OnGarrisonCancelClick ( GarrisonModel model )
		{
			_actionManager.AddAction ( new ActionGarrisonCancel ( model.Id, OnGarrisonCancelSuccess ) );
		}

		/// <summary>
		/// The callback can arrive after the view is gone. It returns when Target is null;
		/// otherwise it rebuilds a GarrisonModel from the manager's current data and opens the
		/// details as if that garrison had been clicked.
		/// </summary>
		private void OnGarrisonCancelSuccess ( int marchId )
		{
			if ( null == Target )
			{
				return;
			}

			OnGarrisonDetailsClick ( ConvertGarrison ( _mapUserMarchManager.Garrisons.GetMarch ( marchId ) ) );
		}

		#endregion

		/// <summary>
		/// Map navigation is queued through the action manager instead of being done directly here.
		/// </summary>
		private void OnCoordinatesClick ( Point point )
		{
			_actionManager.AddAction ( new ActionGotoMapCoordinates ( point ) );
		}
	}
}
