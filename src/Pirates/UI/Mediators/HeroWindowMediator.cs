/*
 * Drives the hero window. It pairs four tab mediators with the view's four tab panels, keyed by
 * HeroWindowTab index in _collection, and switches the shown tab when the view reports a tab
 * change. Mediate registers and mediates the children once. ShowStart fills tab captions, badge
 * counts and the title, then subscribes to hero and card manager events; HideStart hides the
 * current tab and drops those subscriptions. The title and the Skills badge are refreshed whenever
 * those managers raise name, research or reset events.
 */
using System;
using System.Collections.Generic;
using Injection;
using Pirates.Managers;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;
using UnityEngine;
using Utilities;
using Context;
using Pirates.UI.Types;
using Locations;
using MVC;
using Net;

namespace Pirates.UI.Mediators
{

	public class HeroWindowMediator : BaseWindowMediator<HeroWindowView>
	{
		[Inject]
		protected ISpriteManager _spriteManager;		
		[Inject]
		private LocalizationManager _localizationManager;
		[Inject]
		private ServerRequestManager _serverRequestManager;
		[Inject]
		private ServerRequest _serverRequest;
		[Inject]
		private IContext _context;
		[Inject]
		private LocationModel _locationModel;
		[Inject]
		private ThingsManager _thingsManager;
		[Inject]
		private HeroManager _heroManager;
		[Inject]
		private CardManager _cardManager;

		/// <summary>
		/// Set once the children are registered and cleared only by Dispose, so a second Mediate
		/// before Dispose logs an exception and registers nothing.
		/// </summary>
		private bool _registred = false;
		/// <summary>
		/// The four tab mediators are created with the window mediator and reused on every mediate
		/// cycle; Register injects them before their first use.
		/// </summary>
		private TabMediator _itemsMediator = new HeroItemsMediator();
		private TabMediator _setsMediator = new HeroSetsMediator();
		private TabMediator _bonusesMediator = new HeroBonusesMediator();
		private TabMediator _skillsMediator = new HeroSkillsMediator();

		/// <summary>
		/// Maps a HeroWindowTab value to its tab mediator and panel pair; RegisterChilds fills it
		/// and UnMediate empties it.
		/// </summary>
		protected Dictionary<int, ViewMediator> _collection = new Dictionary<int, ViewMediator>();
		
		public override void Mediate(object value)
		{
			base.Mediate(value);
			RegisterChilds();
			Target.OnChangeTab += OnChangeTab;
			// Children are mediated only after registration; if the collection is empty, nothing
			// is mediated.
			MediateChildViews();
		}

		public override void UnMediate()
		{
			base.UnMediate();
			Target.OnChangeTab -= OnChangeTab;
			// Any active tab is hidden before it is unmediated, and afterwards the map is cleared.
			UnmediateChildViews();
			_collection.Clear();
		}

		public override void ShowStart()
		{
			base.ShowStart();
			Target.HeroTabText = _localizationManager.Get("hero_name");
			Target.SetsTabText = _localizationManager.Get("preset");
			Target.BonusesTabText = _localizationManager.Get("hero_bns");
			Target.SkillsTabText = _localizationManager.Get("skills");
			// The three item tabs start with a zero badge; only the Skills badge carries a real
			// count.
			Target.UpdateUreadCount(0, (int)HeroWindowTab.Backpack);
			Target.UpdateUreadCount(0, (int)HeroWindowTab.Presets);
			Target.UpdateUreadCount(0, (int)HeroWindowTab.Bonuses);
			UpdateSkillPoints();
			UpdateWindowTitle();
			_heroManager.OnChangeName += OnHeroNameChanged;
			_cardManager.OnResearch += OnResearchHandler;
            _cardManager.OnReset += OnResetCompleteHandler;
			
			HeroWindowData data = Data as HeroWindowData;
			// Without HeroWindowData the window opens on tab 0; otherwise it opens on the tab the
			// caller asked for.
			Target.TabIndex = data == null ? 0 : data.TabIndex;
		}

		public override void HideStart()
		{
			base.HideStart();
			// Must run before Target.Dispose, because it reads Target.TabIndex to find the tab to
			// hide.
			HideCurrentView();
			Target.Dispose();
			_heroManager.OnChangeName -= OnHeroNameChanged;
			_cardManager.OnResearch -= OnResearchHandler;
            _cardManager.OnReset -= OnResetCompleteHandler;
		}

		public override void Dispose()
		{
			base.Dispose();
			_registred = false;
		}

		private void OnResearchHandler(int cardId, bool value)
		{
			UpdateSkillPoints();
		}

        private void OnResetCompleteHandler()
        {
            UpdateSkillPoints();
        }

		private void OnHeroNameChanged()
		{
			UpdateWindowTitle();
		}

		private void UpdateSkillPoints()
		{
			Target.UpdateUreadCount(AvalibleSkillPoints, (int)HeroWindowTab.Skills);
		}

		private int AvalibleSkillPoints
		{
			// Sum of main and monster skill points; for example, 3 main and 2 monster points show
			// 5 on the Skills badge.
			get { return _cardManager.AvalibleMainSkillPoints + _cardManager.AvalibleMonsterSkillPoints; }
		}

		private void RegisterChilds()
		{
			if (_registred || Target == null)
			{
				Log.Exception(new NullReferenceException());
				return;
			}
			Register(_itemsMediator, Target.ItemsView, (int)HeroWindowTab.Backpack);
			Register(_setsMediator, Target.SetsView, (int)HeroWindowTab.Presets);
			Register(_bonusesMediator, Target.BonusesView, (int)HeroWindowTab.Bonuses);
			Register(_skillsMediator, Target.SkillsView, (int)HeroWindowTab.Skills);
			_registred = true;
		}

		private void Register(TabMediator mediator, HeroBaseView view, int index)
		{
			if (mediator == null || view == null)
			{
				Log.Exception(new NullReferenceException());
				return;
			}
			// A tab index that is already present keeps its first mediator; a new mediator is
			// injected through the context before it is stored.
			if (!_collection.ContainsKey(index))
			{
				_context.Injector.Inject(mediator);
				_collection[index] = new ViewMediator(mediator, view);
			}
		}

		private void MediateChildViews()
		{
			foreach (KeyValuePair<int, ViewMediator> temp in _collection)
			{
				TabMediator mediator = temp.Value.Mediator;
				HeroBaseView view = temp.Value.View;
				if (mediator != null && view != null)
				{
					mediator.Mediate(view);
				}
			}
		}

		private void UnmediateChildViews()
		{
			foreach (KeyValuePair<int, ViewMediator> temp in _collection)
			{
				TabMediator mediator = temp.Value.Mediator;
				if (mediator != null)
				{
					if (mediator.Active)
						mediator.OnHide();
					mediator.UnMediate();
				}
			}
		}

		private void ShowCurrentView()
		{
			var target = Target;
			if (target == null)
			{
				Log.Exception(new NullReferenceException());
				return;
			}
			ViewMediator temp;
			_collection.TryGetValue(target.TabIndex, out temp);
			if (temp == null)
			{
				Log.Exception(new NullReferenceException());
				return;
			}
			if (temp.Mediator != null)
			{
				HeroWindowData data = Data as HeroWindowData;
				if (data != null)
				{
					// The window's data is handed to the tab before OnShow, so the tab can read
					// the requested state when it shows.
					temp.Mediator.Data = data;
				}
				temp.Mediator.OnShow();
			}
		}

		private void HideAllChildViews()
		{
			foreach (KeyValuePair<int, ViewMediator> temp in _collection)
			{
				TabMediator mediator = temp.Value.Mediator;
				if (mediator != null && mediator.Active)
				{
					mediator.OnHide();
				}
			}
		}

		private void HideCurrentView()
		{
			var target = Target;
			if (target == null)
			{
				Log.Exception(new NullReferenceException());
				return;
			}
			ViewMediator temp;
			_collection.TryGetValue(target.TabIndex, out temp);
			if (temp == null)
			{
				return;
			}
			if (temp.Mediator != null)
			{
				temp.Mediator.OnHide();
			}
		}

		/// <summary>
		/// The index argument is not used; the tab to show is read back from Target.TabIndex.
		/// </summary>
		private void OnChangeTab(int index)
		{
			var target = Target;
			if (target == null)
			{
				Log.Exception(new NullReferenceException());
				return;
			}
			UpdateWindowTitle();
			// Every active tab is hidden first, so at most the selected tab stays shown.
			HideAllChildViews();
			ShowCurrentView();
		}
		
		private void UpdateWindowTitle()
		{
			if (Target == null)
			{
				return;
			}
			string titleAllBuffs = _localizationManager.Get("location_buffs_all");
			string titleNameLvl = string.Format("{0} {1} {2}", _heroManager.Name, _localizationManager.Get(UIText.Lvl), _heroManager.Level);
			// The Bonuses tab shows the all-buffs title; any other tab shows the name, the
			// localized level word and the level, so a level 7 hero gets "<name> <Lvl> 7".
			Target.Title = Target.TabIndex == (int) HeroWindowTab.Bonuses ? titleAllBuffs : titleNameLvl;
		}
	}
}
