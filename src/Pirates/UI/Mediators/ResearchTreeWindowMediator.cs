/*
 * Drives the research tree window for one category. Mediate wires the view's item clicks.
 * ShowStart reads the category from the window data, fills the view with that category's tree and
 * the scroll position saved for it, and subscribes to the research logic's COMPLETE and TICK
 * events. HideStart undoes those subscriptions, stores the view's last scroll position under the
 * category, and disposes the view. Tick events refresh a card's timer bar, completion removes the
 * bar and levels the card up, and a click opens the bonus upgrade window.
 */
using System;
using System.Collections.Generic;
using Injection;
using MVC;
using Pirates.Managers;
using Pirates.UI.Components;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;
using Pirates.Utilities;
using UnityEngine;

namespace Pirates.UI.Mediators
{
    public class ResearchTreeWindowMediator : BaseWindowMediator<ResearchTreeWindowView>
    {
        [Inject] private CardManager _cardManager;
        [Inject] private ValidationManager _validationManager;
        [Inject] private Records.ResearchesRecordMap _researchesRecordMap;
        [Inject] private LocalizationManager _localizationManager;
        [Inject] private TreeConfigurator _treeConfigurator;
        [Inject] private Locations.LocationModel _locationModel;
        [Inject] private TimeFormat _timeFormat;

        private ResearchCardLogic _researchCardLogic;
        /// <summary>
        /// Scroll position per category, kept for as long as this mediator lives, so reopening a
        /// category resumes where it was left.
        /// </summary>
        private readonly Dictionary<string, float> _cathegoryPosition = new Dictionary<string, float>();

        private ResearchCardLogic ResearchCardLogic
        {
            get
            {
                // Looked up from the current location on first use and then cached; later reads
                // reuse that first instance.
                if (_researchCardLogic == null)
                {
                    _researchCardLogic = _locationModel.Current.Get<ResearchCardLogic>();
                }
                return _researchCardLogic;
            }
        }

        /// <summary>
        /// Rebuilt from the configurator on every read and keyed by Cathegory, so it is only
        /// meaningful after ShowStart has set Cathegory.
        /// </summary>
        private Dictionary<int, LevelData> Tree
        {
            get { return _treeConfigurator.GetItemsByCategory(Cathegory); }
        }

        private string Title
        {
            get
            {
                return _localizationManager.Get(Cathegory);
            }
        }

        /// <summary>
        /// Re-reads the window data each time and yields an empty string when Data is missing or of
        /// another type; Cathegory is the copy taken from it in ShowStart.
        /// </summary>
        private string DataCathegory
        {
            get
            {
                ResearchWindowTreeData data = Data as ResearchWindowTreeData;
                if (data != null) return data.Cathegory;

                return string.Empty;
            }
        }

        private string Cathegory { get; set; }

        private float Position
        {
            get
            {
                float result;
                // A category with no saved entry leaves result at its default, so its first
                // opening starts at y = 0.
                _cathegoryPosition.TryGetValue(DataCathegory, out result);
                return result;
            }
        }


        public override void Mediate(object value)
        {
            base.Mediate(value);

            if (Target == null)
            {
                Log.Exception(new NullReferenceException());
                return;
            }

            Target.ITEM_CLICK += OnItemClick;

            LinkUIKey(UILinkKey.ResearchTreeWindowView, Target);
        }

        public override void UnMediate()
        {
            base.UnMediate();

            if (Target == null)
            {
                Log.Exception(new NullReferenceException());
                return;
            }

            Target.ITEM_CLICK -= OnItemClick;
        }

        public override void ShowStart()
        {
            base.ShowStart();

            if (Target == null)
            {
                Log.Exception(new NullReferenceException());
                return;
            }

            // An empty category aborts here, before the research events are subscribed.
            if (string.IsNullOrEmpty(DataCathegory))
            {
                Log.Exception(new NullReferenceException("Cathegory is null"));
                return;
            }

            // Has to come before Title and Tree are read, because both are keyed by Cathegory.
            Cathegory = DataCathegory;

            Target.TitleLabel = Title;
            Target.SetData(Tree, Position);


            ResearchCardLogic.COMPLETE += CardLogicOnComplete;
            ResearchCardLogic.TICK += ResearchCardLogicOnTick;
        }

        public override void HideStart()
        {
            base.HideStart();

            // Unsubscribed ahead of the Target check, so the handlers are removed even when the
            // view is gone.
            ResearchCardLogic.COMPLETE -= CardLogicOnComplete;
            ResearchCardLogic.TICK -= ResearchCardLogicOnTick;

            if (Target == null)
            {
                Log.Exception(new NullReferenceException());
                return;
            }
            //save position
            SavePosition(Target.LastYPosition);

            Target.Dispose();
        }

        private void SavePosition(float position)
        {
            // Adds on the first save for a category and overwrites on later ones.
            if (!_cathegoryPosition.ContainsKey(Cathegory))
            {
                _cathegoryPosition.Add(Cathegory, position);
            }
            else
            {
                _cathegoryPosition[Cathegory] = position;
            }
        }


        private void ResearchCardLogicOnTick(int cardId)
        {
            if (Target == null)
            {
                Log.Exception(new NullReferenceException());
                return;
            }

            var item = ResearchCardLogic.GetById(cardId);
            if (item != null)
            {
                var progressText = _timeFormat.BuildFormat(item.RemainingTime, false, true, true, true, true);
                // Elapsed time drives the bar on a 0 to TotalTime range; for example TotalTime 600
                // and RemainingTime 150 give 450, i.e. three quarters full, while the text shows
                // the remaining 150.
                var value = item.TotalTime - item.RemainingTime;

                Target.SetResearchProgress(cardId, 0, item.TotalTime, value, progressText);
            }
        }

        private void CardLogicOnComplete(int cardId)
        {
            // The ticks stop only once no research is left; other running timers keep updating.
            if (!ResearchCardLogic.HasResearch) ResearchCardLogic.TICK -= ResearchCardLogicOnTick;

            if (Target == null)
            {
                Log.Exception(new NullReferenceException());
                return;
            }

            // The timer bar is removed first, then the card is raised a level in the tree.
            Target.RemoveProgress(cardId);
            Target.LevelUpCard(cardId);
        }

        private void OnItemClick(int id)
        {
            var data = Data as ResearchWindowTreeData;

            if (data != null)
            {
                // Passes the clicked id and this window's category, and records this window's Id
                // and data in the PathWindow.
                _windowManager.Open(WindowId.BONUS_UPGRADE_WINDOW, new BonusUpgradeWindowData(id, data.Cathegory, null),
                    new PathWindow {Id = Id, data = Data}
                );
            }
        }
    }
}
