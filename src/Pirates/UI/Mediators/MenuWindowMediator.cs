/*
 * Turns each MenuActionType raised by MenuWindowView into navigation. Most values open a window
 * through the window manager. Profile and Navigator instead queue an ActionOpenBuildingInfo on the
 * action manager, and Healing first checks that the user owns a building of the required id.
 * Dispatch goes through a dictionary keyed by action type; a value without an entry only logs a
 * not-implemented error.
 */
using System;
using System.Collections.Generic;
using Locations;
using Locations.Managers;
using Managers;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Types;
using Pirates.UI.Views;
using UnityEngine;
using Utilities;
using WindowId = Pirates.Managers.WindowId;

namespace Pirates.UI.Mediators
{
	using WindowsData;

	public class MenuWindowMediator : LocalizedWindowMediator<MenuWindowView>
	{
		[Injection.Inject]
		private ActionManager _actionManager;

		[Injection.Inject]
		private LocationModel _locationModel;

		public override void Mediate( System.Object value )
		{
			base.Mediate( value );
			this.Target.ACTION_BUTTON_CLICK += this.OActionButtonClick;
		}

		public override void UnMediate()
		{
			base.UnMediate();
			this.Target.ACTION_BUTTON_CLICK -= this.OActionButtonClick;
		}

		private void OActionButtonClick(MenuActionType type)
		{
			// The map is rebuilt on every click, so adding a MenuActionType needs an entry here as
			// well as a button binding in MenuWindowView.
			Dictionary<MenuActionType, Func<Boolean>> funcs = new Dictionary<MenuActionType, Func<Boolean>>
			{
				{MenuActionType.HowToPlay, OnHowToPlayButton},
				{MenuActionType.Help, OnHelpButton},
				{MenuActionType.News, OnNewsButton},
				{MenuActionType.Settings, OnSettingsButton},
				{MenuActionType.Profile, OnProfileButton},
				{MenuActionType.TopRating, OnTopRatingsButton},
				{MenuActionType.Marches, OnMarchesButton},
				{MenuActionType.Researches, OnResearchesButton},
				{MenuActionType.Forge, OnForgeButton},
				{MenuActionType.Hero, OnHeroButton},
				{MenuActionType.Marks, OnMarksButton},
				{MenuActionType.Navigator, OnNavigatorButton},
				{MenuActionType.Troops, OnTroopsButton},
				{MenuActionType.Healing, OnHealingButton},
				{MenuActionType.Quests, OnQuestsButton},
				{MenuActionType.Account, OnAccountButton},
				{MenuActionType.Statistic, OnStatisticButton},
				{MenuActionType.GooglePlay, OnGooglePlayButton},
			};

			// The key is checked before indexing because the Dictionary indexer throws on a
			// missing key.
			if(!funcs.ContainsKey( type ) || funcs[type] == null)
			{
				MVC.Log.NotImplementedException();
				return;
			}
			funcs[type].Invoke();
		}

		/// <summary>
		/// HowToPlay, Help, News, Settings, Account, Statistic and GooglePlay use the Open overload
		/// that takes this mediator as its third argument; the other window handlers use the
		/// overload with a leading true followed by window data.
		/// </summary>
		private Boolean OnHowToPlayButton()
		{
			this._windowManager.Open( WindowId.FAQ, null, this );
			return true;
		}

		private Boolean OnHelpButton()
		{
			this._windowManager.Open( WindowId.SUPPORT_WINDOW, null, this );
			return true;
		}

		private Boolean OnNewsButton()
		{
			this._windowManager.Open( WindowId.NEWS_LIST_WINDOW, null, this );
			return true;
		}

		private Boolean OnSettingsButton()
		{
			this._windowManager.Open( WindowId.SETTINGS, null, this );
			return true;
		}

		private Boolean OnProfileButton()
		{
			// Profile and Navigator both target the Profile tab and differ only in building type,
			// Bastion versus Marquee.
			this._actionManager.AddAction(new ActionOpenBuildingInfo(BuildingType.Bastion, PersonalAccountWindowTab.Profile));
			return true;
		}

		private Boolean OnTopRatingsButton()
		{
			this._windowManager.Open( true, WindowId.TOP_WINDOW, null );
			return true;
		}

		private Boolean OnMarchesButton()
		{
			// Marches and Troops open the same POOL_MARCH_GARRISON window and preselect the March
			// or the Pool tab.
			this._windowManager.Open( true, WindowId.POOL_MARCH_GARRISON, new PoolMarchGarrisonsWindowData( PoolMarchGarrisonsTab.March ) );
			return true;
		}

		private Boolean OnResearchesButton()
		{
			this._windowManager.Open( true, WindowId.RESEARCH_WINDOW, null );
			return true;
		}

		private Boolean OnForgeButton()
		{
			this._windowManager.Open( true, WindowId.SMITHY_WINDOW, null );
			return true;
		}

		private Boolean OnHeroButton()
		{
			this._windowManager.Open( true, WindowId.HERO_WINDOW, null );
			return true;
		}

		private Boolean OnMarksButton()
		{
			this._windowManager.Open( true, WindowId.MAP_FAVOURITES, null );
			return true;
		}

		private Boolean OnNavigatorButton()
		{
			this._actionManager.AddAction(new ActionOpenBuildingInfo(BuildingType.Marquee, PersonalAccountWindowTab.Profile));
			return true;
		}

		private Boolean OnTroopsButton()
		{
			this._windowManager.Open( true, WindowId.POOL_MARCH_GARRISON, new PoolMarchGarrisonsWindowData( PoolMarchGarrisonsTab.Pool ) );
			return true;
		}

		private Boolean OnHealingButton()
		{
			// A true result means the healing window must not open, because either no user is
			// loaded or the building shop was shown instead.
			if(this.AssertNeedBuilding(12))
				return false;
			this._windowManager.Open( true, WindowId.TREAT_RESURRECTION, null );
			return true;
		}

		private Boolean OnQuestsButton()
		{
			this._windowManager.Open( true, WindowId.QUEST, null );
			return true;
		}

		private Boolean OnAccountButton()
		{
			this._windowManager.Open( WindowId.AUTH_LINK_RECOVERY, null, this );
			return true;
		}

		private Boolean OnStatisticButton()
		{
			this._windowManager.Open( WindowId.STATISTICS_WINDOW, null, this );
			return true;
		}

		private Boolean OnGooglePlayButton()
		{
			this._windowManager.Open( WindowId.GOOGLE_ACHIEVEMENT, null, this );
			return true;
		}

		/// <summary>
		/// Returns true when the caller should stop. With no user it returns true without opening
		/// anything. With zero buildings of buildingId it opens the building shop for that id; for
		/// example, a count of 0 for id 12 shows the shop for 12. With one or more buildings it
		/// returns false and the caller proceeds.
		/// </summary>
		private Boolean AssertNeedBuilding(Int32 buildingId)
		{
			if(null == this._locationModel.User)
				return true;
			// The building manager is fetched on each call from the current user's managers, so
			// the count reflects the user at click time.
			LocationBuildingManager lbm = this._locationModel.User.Managers.Get<LocationBuildingManager>();

			if(0 == lbm.GetCountByBuildingId(buildingId))
			{
				this._windowManager.Open( true, WindowId.BUILDING_SHOP, new BuildingsShopWindowData( buildingId ) );
				return true;
			}

			return false;
		}
	}
}
