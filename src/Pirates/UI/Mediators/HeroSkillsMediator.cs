/*
 * Drives the hero skill-tree tab. The view shows category tabs, each with a tree from the tree
 * configurator and a count of available points from the card manager. The category key picks both
 * the tree and the card type: "hero_skill_tree_motster" maps to monster and "main" to skill.
 * OnShow builds the tabs, chooses the tab index from the window data or the view default, and
 * subscribes to research and reset events that OnHide removes. Scroll positions are kept per
 * category, so switching tabs or reshowing restores the list position.
 */
using System;
using System.Collections.Generic;
using Injection;
using Pirates.UI.Entity;
using Pirates.Records;
using Pirates.UI.Views;
using Types;
using Utilities;
using Pirates.UI.Components;
using Pirates.UI.WindowsData;
using Pirates.Managers;
using MVC;
using Pirates.Managers.Actions;
using Pirates.Types;

namespace Pirates.UI.Mediators
{
	public class HeroSkillsMediator : TabMediator
	{
		#region Injections

		[Inject]
		private CardManager _cardManager;

		[Inject]
		private ResearchesRecordMap _researchesRecordMap;

		[Inject]
		private LocalizationManager _localizationManager;

		[Inject]
		private TreeConfigurator _treeConfigurator;

		[Inject]
		private ISpriteManager _spriteManager;

		[Inject]
		private HeroManager _heroManager;

		[Inject]
		private global::Managers.ActionManager _actionManager;
		
		[Inject]
		private IWindowsManager _windowManager;

		#endregion
		
		/// <summary>
		/// Maps a category key to its scroll position, saved on tab switch and on hide. It lives as
		/// long as the mediator, so it outlives View.Dispose.
		/// </summary>
		private Dictionary<string, float> _cathegoryPosition = new Dictionary<string, float>();

		public HeroSkillView View { get; set; }

		/// <summary>
		/// Key of the tree currently loaded. It is set only in UpdateTree and read by Tree and
		/// Position.
		/// </summary>
		private string Cathegory { get; set; }

		public override void Mediate (HeroBaseView view)
		{
			View = view as HeroSkillView;

			if (View == null) {
				Log.Exception(new NullReferenceException());
				return;
			}

			View.OnToggleChange 	+= OnToggleChange;
			View.OnTreeItemClick 	+= OnItemClick;
			View.OnSkillsReset		+= OnSkillsResetHandler;
		}

		public override void UnMediate ()
		{
			if (View == null) {
				Log.Exception(new NullReferenceException());
				return;
			}

			View.OnToggleChange		-= OnToggleChange;
			View.OnTreeItemClick 	-= OnItemClick;
			View.OnSkillsReset		-= OnSkillsResetHandler;
		}

		public override void OnShow ()
		{
			base.OnShow();

			if (View == null) {
				Log.Exception(new NullReferenceException());
				return;
			}

			View.SetTabs(TabData);
			// WindowDataTabIndex returns -1 when the window data is not a HeroWindowData, and then
			// the view's default tab is used.
			View.TabIndex = WindowDataTabIndex == -1 ? View.DefaultTabIndex : WindowDataTabIndex;
			View.ScoreTitleText = _localizationManager.Get(UIText.SkillPoint);
			View.ScoreCountText = AvalibleSkillPoints.ToString();
			View.ResetButtonText = _localizationManager.Get(UIText.Reset);

			_cardManager.OnResearch += OnResearchHandler;
			_cardManager.OnReset += OnResetCompleteHandler;

			// The reset popup is a one-shot request carried in the window data. Clearing the flag
			// stops it from reappearing on the next show with the same data.
			if (ShowResetSkillPopUp) 
			{
				View.OnResetSkillHandler();
				ShowResetSkillPopUp = false;
			}
		}
	
		public override void OnHide ()
		{
			base.OnHide();

			if (View == null) 
			{
				Log.Exception(new NullReferenceException());
				return;
			}

			_cardManager.OnResearch -= OnResearchHandler;
			_cardManager.OnReset -= OnResetCompleteHandler;

			// The truth test relies on the view type's implicit bool conversion, which for Unity
			// objects is also false once the object has been destroyed.
			if (View) 
			{
				SavePosition(View.LastYPosition);
				View.Dispose();
			}
		}

		/// <summary>
		/// Skips saving while no category is loaded; otherwise it inserts or overwrites. For
		/// example, leaving "main" scrolled to 120 stores main as 120.
		/// </summary>
		private void SavePosition(float position)
		{
			if (String.IsNullOrEmpty(Cathegory)) 
			{
				return;
			}

			if (!_cathegoryPosition.ContainsKey(Cathegory)) 
			{
				_cathegoryPosition.Add(Cathegory, position);
			}
			else
			{
				_cathegoryPosition[Cathegory] = position;
			}
		}

		private void OnToggleChange(string value)
		{

			if (View == null) {
				Log.Exception(new NullReferenceException());
				return;
			}
			
			// Reselecting the current tab is ignored, so its saved position is not overwritten and
			// the tree is not rebuilt.
			if (value == View.CurrentKey)
			{
				return;
			}

			// The position must be saved before UpdateTree replaces Cathegory. CurrentKey is set
			// before the recount because AvalibleSkillPoints reads it through CardType.
			SavePosition(View.LastYPosition);
			UpdateTree(value);
			View.CurrentKey = value;
			View.ScoreCountText = AvalibleSkillPoints.ToString();
		}

		private void UpdateTree(string value)
		{
			if (View == null) {
				Log.Exception(new NullReferenceException());
				return;
			}

			Cathegory = value;
			// Position returns the saved offset for the new category, or 0 when none was saved,
			// because TryGetValue leaves the default.
			View.SetData(Tree, Position);
		}

		/// <summary>
		/// One tab per category, in SkillCathegories order, indexed from 0. The icon key is
		/// "tab_rubric_" plus the category key, and the count is -1 for keys other than the two
		/// mapped ones.
		/// </summary>
		private List<HeroSkillsTabEntity> TabData
		{
			get {
				int index = 0;
				List<HeroSkillsTabEntity> result = new List<HeroSkillsTabEntity>();

				foreach (String key in _researchesRecordMap.SkillCathegories) {

					HeroSkillsTabEntity entity = new HeroSkillsTabEntity
					{
						Index = index,
						Key = key,
						Text= _localizationManager.Get( key ),
						Icon= _spriteManager.GetSprite( "tab_rubric_" + key ),
						Count=AvalibleSkillPointsForKey( key )
					};

					result.Add( entity );

					index++;
				}

				return result;	
			}
		}

		/// <summary>
		/// The reset runs through the action queue. Its return path carries the current tab index
		/// and a true popup flag, which OnShow reads through ShowResetSkillPopUp.
		/// </summary>
		private void OnSkillsResetHandler()
		{
			HeroWindowData data = new HeroWindowData(3, View.TabIndex, true);

			_actionManager.AddAction(new ActionResetSkill(new PathWindow 
		    {
				Id = WindowId.HERO_WINDOW,
				data = data
		    }));

		}

		/// <summary>
		/// Refreshes the total and per-tab counts; the tree itself is not rebuilt here.
		/// </summary>
		private void OnResearchHandler(int cardId, bool value)
		{
			if (View == null) {
				Log.Exception(new NullReferenceException());
				return;
			}

			View.ScoreCountText = AvalibleSkillPoints.ToString();
			UpdateSkills();
		}

		private void UpdateSkills()
		{
			List<String> cathegories = _researchesRecordMap.SkillCathegories;
			foreach (var key in cathegories) {
				int value = AvalibleSkillPointsForKey(key);
				View.UpdateTabByKey(key, value);
			}
		}

		/// <summary>
		/// After a reset, both the tree nodes and all counts are refreshed.
		/// </summary>
		private void OnResetCompleteHandler()
		{
			UpdateView();
			UpdateSkills();
		}

		private void UpdateView()
		{
			if (View == null) {
				Log.Exception(new NullReferenceException());
				return;
			}

			UpdateTree(View.CurrentKey);

			View.ScoreCountText = AvalibleSkillPoints.ToString();
		}

		/// <summary>
		/// The return path carries the current tab index with the popup flag false, so the hero
		/// window reopens on this tab without the reset popup.
		/// </summary>
		private void OnItemClick(int id)
		{
			_windowManager.Open(WindowId.HERO_SKILLS_WINDOW, 
			                    new HeroSkillsWindowData(id, CardType, null),
			                    new Managers.PathWindow( WindowId.HERO_WINDOW, new HeroWindowData(3, View.TabIndex, false)));
		}

		#region config_settings

		private Dictionary<int, LevelData> Tree
		{
			get {
				return _treeConfigurator.GetItemsByCategory( Cathegory );
			}
		}

		private float Position
		{
			get {

				float position;

				_cathegoryPosition.TryGetValue(Cathegory, out position);

				return position;
			}
		}

		#endregion

		#region calculate


		/// <summary>
		/// Uses the same key mapping as CardType, so both must change together. Unknown keys give
		/// -1.
		/// </summary>
		private int AvalibleSkillPointsForKey(string key) {
			if (key == "hero_skill_tree_motster") {
				return _cardManager.AvalibleMonsterSkillPoints;
			} else if (key == "main") {
				return _cardManager.AvalibleMainSkillPoints;
			}

			return -1;
		}

		/// <summary>
		/// Chooses by the CardType of CurrentKey; UNDEFINED gives -1.
		/// </summary>
		private int AvalibleSkillPoints {
			get {

				CardType type = CardType;

				switch (type) {
				case CardType.MONSTER:
					return _cardManager.AvalibleMonsterSkillPoints;

				case CardType.SKILL:
					return _cardManager.AvalibleMainSkillPoints;
				}

				return -1;
			}
		}

		private CardType CardType
		{
			get {
				string name = View.CurrentKey;

				if (name == "hero_skill_tree_motster") {
					return CardType.MONSTER;
				} else if (name == "main") {
					return CardType.SKILL;
				}
				
				return CardType.UNDEFINED;
			}
		}

		#endregion

		/// <summary>
		/// Reads and writes through Data cast to HeroWindowData. If the data is absent or of
		/// another type, the getter returns false and writes are dropped.
		/// </summary>
		private bool ShowResetSkillPopUp 
		{
			get {

				HeroWindowData data = Data as HeroWindowData;

				if(data == null)
				{
					return false;
				}

				return data.ShowResetSkillPopUp;
			}
			set {
				
				HeroWindowData data = Data as HeroWindowData;

				if(data != null)
				{
					data.ShowResetSkillPopUp = value;
				}
			}
		}

		private int WindowDataTabIndex
		{
			get {

				HeroWindowData data = Data as HeroWindowData;

				if(data == null)
				{
					return -1;
				}

				return data.ChildViewTabIndex;
			}
		}
	}
}
