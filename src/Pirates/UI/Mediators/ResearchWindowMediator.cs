/*
 * Drives the research window. On show it builds one list entry per research category and picks,
 * for each category, the running research that will finish soonest, storing those picks in
 * _collection under the category label. ResearchCardLogic's TICK and COMPLETE events are
 * subscribed in ShowStart and removed in HideStart; their handlers find rows through _collection
 * by card id, then refresh timers, button text and greyscale, or hide the progress and recount
 * levels. Item clicks open the research tree window. Speed-up clicks finish the process, ask the
 * clan for help, report a fight on the base, or queue an acceleration action.
 */
using System;
using System.Collections.Generic;
using Injection;
using Locations;
using MVC;
using UnityEngine;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Records;
using Pirates.Types;
using Pirates.UI.Entity;
using Pirates.UI.WindowsData;
using Pirates.Utilities;
using Utilities;
using Pirates.UI.Views;

namespace Pirates.UI.Mediators
{
	public class ResearchWindowMediator : BaseWindowMediator<ResearchWindowView> 
	{
        [Inject] private ResearchesRecordMap _researchesRecordMap;
		[Inject] private LocalizationManager _localizationManager;
		[Inject] private ISpriteManager _spriteManager;
		[Inject] private LocationModel _locationModel;
		[Inject] private TimeFormat _timeFormat;
	    [Inject] private global::Managers.ActionManager _actionManager;
	    [Inject] private CardManager _cardManager;
	    [Inject] private CardsRecordMap _cardsRecordMap;
	    [Inject] private global::Managers.ActiveFightsManager _activeFightsManager;
	    [Inject] private INotificationManager _notificationManager;
        
		private ResearchCardLogic _researchCardLogic;
	    /// <summary>
	    /// Maps a category label to the timed research shown in that row. WindowData fills it with
	    /// Add, so category labels must be unique or an ArgumentException is thrown.
	    /// </summary>
	    private Dictionary<string, IActionTimeComponent> _collection = new Dictionary<string, IActionTimeComponent>();

		/// <summary>
		/// Fetched from the current location on first use and cached; a later change of location
		/// keeps the cached instance.
		/// </summary>
		private ResearchCardLogic ResearchCardLogic
		{
			get
			{
				if (_researchCardLogic == null)
				{
					_researchCardLogic = _locationModel.Current.Get<ResearchCardLogic>();
                }
				return _researchCardLogic;
			}
		}

        /// <summary>
        /// Maps category labels to icon sprites. RegisterLables fills it on each Mediate and
        /// GetIconSprite reads it.
        /// </summary>
        private Dictionary<string, AsyncSprite> _sprites = new Dictionary<string, AsyncSprite>(); 
		public override void Mediate(object value)
		{
			base.Mediate(value);
			if (Target == null)
			{
				Log.Exception(new NullReferenceException());
				return;
			}

			Target.OnItemClick += ItemClickHandler;
			Target.OnSpeedUpClick += SpeedUpHandler;

			LinkUIKey(UILinkKey.ResearchWindowView, Target);

            RegisterLables();
		}

	    public override void UnMediate()
	    {
	        base.UnMediate();
	        if (Target == null)
	        {
	            Log.Exception(new NullReferenceException());
		        return;
	        }

	        Target.OnItemClick -= ItemClickHandler;
	        Target.OnSpeedUpClick -= SpeedUpHandler;
	    }

		public override void ShowStart()
		{
			base.ShowStart();
			if (Target == null)
			{
				Log.Exception(new NullReferenceException());
				return;
			}

		    // Cleared before SetData because WindowData re-adds every running category with Add,
		    // which would throw on labels left from a previous show.
		    _collection.Clear();
			Target.SetData(WindowData());
		    Target.TitleLabel = _localizationManager.Get(UIText.Academy);

            // HideStart removes these handlers, so each ShowStart must be paired with a HideStart
            // or every tick is handled twice.
            ResearchCardLogic.TICK += ResearchCardLogicOnTick;
		    ResearchCardLogic.COMPLETE += CardLogicOnComplete;
		}

		public override void HideStart()
		{
			base.HideStart();

		    Target.Dispose();
            _collection.Clear();

		    ResearchCardLogic.TICK -= ResearchCardLogicOnTick;
            ResearchCardLogic.COMPLETE -= CardLogicOnComplete;
		}

		public override void Dispose()
		{
			base.Dispose();
		}

		private ResearchListItemEntity[] WindowData()
		{
		    // Read once so that all rows built in this pass use the same under-attack state.
		    var baseUnderAttack = _activeFightsManager.BaseUnderAttack;

			var newItemList = new List<ResearchListItemEntity>();
			foreach (var category in _researchesRecordMap.Researches)
			{
			    AsyncSprite progressImage = null;
			    AsyncSprite progressMiniImage = null;
                bool showMiniProgress = false;
                string progressMiniTitle = string.Empty;

                // Null when no card in the category is running; such a row gets no button, no
                // progress and a zero time.
                IActionTimeComponent res = GetResearchInCathegory(category.cards);
			    if (res != null)
			    {
                    _collection.Add(category.label, res);
					var item = _cardsRecordMap.GetItemById(res.ObjectId);
					if (item != null)
					{
						// The progress art is the card prefab name plus "_middle"; for example,
						// prefab "x" requests sprite "x_middle".
						progressImage = _spriteManager.GetSprite(item.prefab + "_middle");
						progressMiniImage = _spriteManager.GetSprite(item.icon);
						progressMiniTitle = _localizationManager.Get(item.name);
						// The mini icon is shown only when the card record names an icon.
						showMiniProgress = !string.IsNullOrEmpty(item.icon);
					}
			    }

				// The slider runs from 0 to TotalTime and its value is elapsed time; for example,
				// 600 total and 150 remaining give 450. The button is greyed only when the base is
				// under attack and the button would accelerate, rather than finish or ask for clan
				// help.
				var itemInit = new ResearchListItemEntity
				{
					Key = category.label,
					Title = _localizationManager.Get(category.label),
					Description = _localizationManager.Get(category.label + "_des"),
                    RibbonTitle = _localizationManager.Get("researched"),
			        RibbonText = GetResearchedLevels(category.cards),
					Image = GetIconSprite(category.label),
					ShowButton = !(res == null),
					ButtonText = _localizationManager.Get("speed_up"),
                    ShowProgress = !(res == null),

                    ButtonGrayscaled = baseUnderAttack && IsAccelerateButton(res),

					ProgressText = _timeFormat.BuildFormat(res != null ? res.RemainingTime : 0, false, true, true, true, true),
                    ProgressTitle = progressMiniTitle,

                    ProgressImage = progressImage,
					ProgressMiniImage = progressMiniImage,

                    ShowProgressMiniImage = showMiniProgress,

                    ProgressMin = 0,
					ProgressMax = res != null ? res.TotalTime : 0,
					ProgressValue = res != null ? res.TotalTime - res.RemainingTime : 0,

                    ShowBackground = true
				};
				newItemList.Add(itemInit);
			}
			return newItemList.ToArray();
		}

		/// <summary>
		/// Only the row whose tracked research has this card id is refreshed. A running card that
		/// is not the soonest in its category therefore ticks without any visible change.
		/// </summary>
		private void ResearchCardLogicOnTick(int cardId)
		{
		    var baseUnderAttack = _activeFightsManager.BaseUnderAttack;

			foreach (var pair in _collection)
			{
				var res = pair.Value;
				if (res.ObjectId == cardId)
				{
					var progressValueText = _timeFormat.BuildFormat(res.RemainingTime, false, true, true, true, true);
					var progressValue = res.TotalTime - res.RemainingTime;
					Target.UpdateTime(pair.Key, progressValueText, progressValue);
					// On every tick the button text is re-read from the component's
					// LocalizationKey, replacing the "speed_up" text set when the row was built.
					Target.ButtonText(pair.Key, _localizationManager.Get(res.LocalizationKey));

				    Target.ButtonGrayscaled(pair.Key, baseUnderAttack && IsAccelerateButton(res));
				}
			}
		}

		/// <summary>
		/// On completion the row loses its button and progress and its ribbon is recounted. The
		/// entry stays in _collection until the next show or hide, and another running research in
		/// the same category appears only after the window is rebuilt.
		/// </summary>
		private void CardLogicOnComplete(int cardId)
		{
		    foreach (var pair in _collection)
		    {
		        if (pair.Value.ObjectId == cardId)
		        {
		            var cardCategory = _researchesRecordMap.ResearchesByCathegory(pair.Key);
                    Target.ClearResearch(pair.Key);
		            Target.UpdateLevelCounter(pair.Key, GetResearchedLevels(cardCategory.cards));
		        }
		    }
		}

		/// <summary>
		/// Returns the running research with the least remaining time among the category's cards,
		/// or null if none is running; a tie keeps the earlier card. For example, remaining times
		/// 300 and 120 pick the one with 120.
		/// </summary>
		public IActionTimeComponent GetResearchInCathegory(List<ResearchTreeRecord> list)
		{
			IActionTimeComponent result = null;
			foreach (var card in list)
			{
				var resCard = ResearchCardLogic.GetById(card.id);
				if (resCard == null)
					continue;
				if (result == null)
				{
					result = resCard;
				}
				else if (resCard.RemainingTime < result.RemainingTime)
				{
					result = resCard;
				}
			}
			return result;
		}

		/// <summary>
		/// Sums each card's max level and current level into "current \ max"; for example, cards at
		/// 2 of 5 and 1 of 3 give "3 \ 8". The escaped backslash produces a single backslash in the
		/// text.
		/// </summary>
		public string GetResearchedLevels(List<ResearchTreeRecord> list)
		{
		    var allResearchesLevels = 0;
		    var currentResearchesLevels = 0;
		    foreach (var item in list)
		    {
		        var researchCardRecord = _cardsRecordMap.GetItemById(item.id);
		        allResearchesLevels += researchCardRecord.MaxLevel;
		        currentResearchesLevels += _cardManager.GetLevelById(researchCardRecord.id);
		    }

		    return currentResearchesLevels + " \\ " + allResearchesLevels;
		}

	    private void ItemClickHandler(string value)
		{
			// value is the category key raised by the clicked row; the tree window receives this
			// window's Id and Data in a PathWindow.
			var data = new ResearchWindowTreeData(value);
            _windowManager.Open(WindowId.RESEARCH_THREE_WINDOW, data, new PathWindow { Id = Id, data = Data });
		}

        /// <summary>
        /// The checks run in the same order as IsAccelerateButton. A finishable research is
        /// finished; otherwise an unsent clan request is sent; otherwise acceleration is refused
        /// with an error during a base fight; otherwise an acceleration action is queued. A key
        /// with no running research does nothing.
        /// </summary>
        private void SpeedUpHandler(string value)
        {
            IActionTimeComponent component;
            _collection.TryGetValue(value, out component);
            if (component != null)
            {
                if (component.CanComplete)
                {
                    _actionManager.AddAction(new[]
                    {
                        new ActionFinishProcess(GameObjectType.Card, GameActionType.ChangeLevel, component.ObjectId)
                    });
                    return;
                }

                if (!component.ClanRequestSend && component.HasClan)
                {
                    ResearchCardLogic.ClanHelp(component.ObjectId);
                    return;
                }
				
                if (_activeFightsManager.BaseUnderAttack)
                {
                    _notificationManager.NotifyError("err_battle_on_base");
                    return;
                }
                
                _actionManager.AddAction(
                    new[] { new AccelerationAction(component.ObjectId, GameObjectType.Card, GameActionType.ChangeLevel, component) });
            }
        }

        /// <summary>
        /// GetIconSprite looks these up by category label, so a category whose label matches none
        /// of these keys gets a null row image.
        /// </summary>
        private void RegisterLables()
        {
            RegisterSprite(UIText.Attack, "icon_research_attack");
            RegisterSprite("monster", "icon_small_monster");
            RegisterSprite(UIText.Economics, "icon_research_economic");
            RegisterSprite(UIText.Education, "icon_research_troops");
            RegisterSprite(UIText.Spies, "icon_research_hero");
        }

        /// <summary>
        /// An existing key is overwritten instead of re-added, so calling RegisterLables on every
        /// Mediate does not throw; a missing sprite logs and leaves the key unset.
        /// </summary>
        private void RegisterSprite(string value, string texture)
        {
            var sprite = _spriteManager.GetSprite(texture);
            if (sprite == null)
            {
                Log.Exception(new NullReferenceException());
                return;    
            }

            if (_sprites.ContainsKey(value))
            {
                _sprites[value] = sprite;
            }
            else
            {
                _sprites.Add(value, sprite);
            }
        }

        /// <summary>
        /// Picks a colour for the same three states IsAccelerateButton tells apart: green to
        /// finish, blue for clan help, orange otherwise, including a null component.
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
        /// True only when a press would queue an acceleration. It is false when the research can
        /// finish or a clan request can still be sent; a null component returns true.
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

        private AsyncSprite GetIconSprite(string value)
        {
            AsyncSprite result;
            _sprites.TryGetValue(value, out result);
            return result;
        }

		private void TargetOnOnResearchWindowItemViewAdded(ResearchWindowItemView researchWindowItemView)
		{
		}
	}
}
