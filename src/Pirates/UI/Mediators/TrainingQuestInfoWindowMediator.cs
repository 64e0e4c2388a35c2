/*
 * Shows one guide quest, chosen by the id in the window data, and lets the player either start it
 * or claim its reward. On ShowEnd the mediator subscribes to the guide manager's UPDATE and
 * CLAIMED events, clears the view, fills it from the quest record and links the main button to a
 * UI key. A click on the view's button either claims the reward or runs the quest and closes every
 * window, with at most one click accepted per second. Guide manager changes rebuild the content,
 * or go Back once this quest is claimed. Both subscriptions are removed in HideEnd and in
 * OnIntentClose.
 */
using Pirates.UI.Views;
using UnityEngine;
using UnityEngine.UI;
using Pirates.UI.WindowsData;
using Pirates.Managers;
using Records;
using Pirates.Records;
using Pirates.Types;
using System.Linq;
using Common.Data;
using Pirates.Records.Initialization;
using Core;
using Injection;
using Utilities;


namespace Pirates.UI.Mediators
{

    public class TrainingQuestInfoWindowMediator : BaseWindowMediator<TrainingQuestInfoWindowView>
    {

        [Inject]
        private LocalizationManager _localizationManager;

        [Inject]
        private ISpriteManager _spriteManager;

        [Inject]
        private ItemsMap _itemsMap;

        [Inject]
        private GuideManager _guideManager;

        [Inject]
        private GuideRecordMap _guideRecordMap;

        [Inject]
        private UnitRecordMap _unitMap;

        [Inject]
        private CardsRecordMap _cardMap;

        [Inject]
        private BuildingRecordMap _buildingRecordMap;


        /// <summary>
        /// Set from Data in ShowEnd and read by every handler afterwards, so it stays null until
        /// the window has shown.
        /// </summary>
        private TrainingQuestInfoWindowData _data = null;
        /// <summary>
        /// Looked up again on each SetInfo, so it always matches the last rebuild.
        /// </summary>
        private GuideRecord _record = null;
        /// <summary>
        /// Chooses both the button's look in SetInfo and what OnButtonClick does.
        /// </summary>
        private bool _isComplete = false;

        /// <summary>
        /// Time.time of the last accepted click. It starts at 0, so a click is only accepted once
        /// Time.time passes 1.
        /// </summary>
        private float _lastClick;


        /// <summary>
        /// Initialize wires the view's button to BUTTON_CLICK, and it adds a listener on every
        /// call, so it runs here once per Mediate.
        /// </summary>
        public override void Mediate(object value)
        {
            base.Mediate(value);
            Target.Initialize();
            Target.BUTTON_CLICK += OnButtonClick;
        }

        public override void UnMediate()
        {
            base.UnMediate();
            Target.BUTTON_CLICK -= OnButtonClick;
        }

        #region BaseMediator override methods

        /// <summary>
        /// _data must be assigned before SetInfo, because SetInfo and the event handlers read its
        /// Id.
        /// </summary>
        public override void ShowEnd()
        {
            base.ShowEnd();
            _data = Data as TrainingQuestInfoWindowData;
            _guideManager.UPDATE += OnGuidemanagerChange;
            _guideManager.CLAIMED += GuideManagerOnClaimed;

            // Clear returns rows from an earlier showing to the view's pool before SetInfo appends
            // new ones, so reward rows are not doubled.
            Clear();
            SetInfo();
            Localize();

            LinkUIKey(UILinkKey.TrainingQuestInfoWindowView_ButtonStart, Target.ButtonStart);
        }


        public override void HideEnd()
        {
            base.HideEnd();
            _guideManager.UPDATE -= OnGuidemanagerChange;
            _guideManager.CLAIMED -= GuideManagerOnClaimed;
            UnlinkUIs();
        }


        /// <summary>
        /// Unsubscribes as soon as closing is requested, so guide updates during the close no
        /// longer rebuild the window or call Back.
        /// </summary>
        protected override void OnIntentClose()
        {
            _guideManager.UPDATE -= OnGuidemanagerChange;
            _guideManager.CLAIMED -= GuideManagerOnClaimed;
            base.OnIntentClose();
        }


        #endregion

        /// <summary>
        /// Appends rows and never removes them, so callers run Clear first. One row is added per
        /// reward item, then an experience row if exp &gt; 0 and a rating row if rating &gt; 0.
        /// Example: two items, exp 50 and rating 0 give three rows.
        /// </summary>
        private void SetInfo()
        {
            _record = _guideRecordMap.Get(_data.Id);
            _isComplete = _guideManager.IsCompleted(_data.Id);
            // Card quests get the card image style, and only building quests show the icon
            // backdrop.
            Target.SetIcon(_spriteManager.GetSprite(_record.image), _record.objectType == GameObjectType.Card ? ImageOverride.Type.Card : ImageOverride.Type.Default, _record.objectType == GameObjectType.Building);
            Target.SetQuestTitle(GetItemTitle(_record));
            Target.SetQuestDiscription(GetItemDescriprion(_record));

            foreach (var item in _record.items)
            {
                var itemView = Target.AddItem();
                // Each reward is resolved by both id and level, so the same item id can show a
                // different image and name at another level.
                var itemInfo = _itemsMap.GetItemByIdAndLevel(item.id, item.level);
                itemView.SetIcon(_spriteManager.GetSprite(itemInfo.image));
                itemView.SetCount(item.count);
                itemView.SetName(_localizationManager.Get(itemInfo.name));
            }

            if (_record.exp > 0)
            {
                var itemView = Target.AddItem();
                itemView.SetIcon(_spriteManager.GetSprite("boost_hero"));
                itemView.SetCount(_record.exp);
                itemView.SetName(_localizationManager.Get("hero_exp"));
            }

            if(_record.rating > 0)
            {
                var itemView = Target.AddItem();
                itemView.SetIcon(_spriteManager.GetSprite("competition_icon_09"));
                itemView.SetCount(_record.rating);
                itemView.SetName(_localizationManager.Get("power"));
            }

            // A completed quest shows a green button with the reward text; otherwise it shows an
            // orange button with the perform text.
            Target.SetButtonText(_localizationManager.Get(_isComplete ? "quest_get_reward" : "perform"));
            Target.SetButtonSprite(_spriteManager.GetSprite(_isComplete ? "button_green" : "button_orange"));
        }

        private void Clear()
        {
            Target.Clear();
        }


        /// <summary>
        /// Throttle: with _lastClick at 10.0, a click at 10.8 is ignored and a click at 11.2 is
        /// accepted and becomes the new _lastClick.
        /// </summary>
        private void OnButtonClick()
        {
            if (_lastClick + 1 < Time.time)
            {
                _lastClick = Time.time;

                if (_isComplete)
                {
                    // The window is not closed here; it goes back only through the guide manager
                    // handlers below.
                    _guideManager.Take(_data.Id);
                }
                else
                {
                    _guideManager.Run(_data.Id);
                    // Running the quest closes all windows, not just this one.
                    _windowManager.CloseAll();
                }
            }

        }

        /// <summary>
        /// The localized quest name is a format string. For buildings, {0} is the localized
        /// building name, so "Build {0}" with "Fort" gives "Build Fort". For units, {0} is
        /// objectsCount. Any other type uses the name as is.
        /// </summary>
        private string GetItemTitle(GuideRecord record) 
        {
            if (record.objectType == GameObjectType.Building)
            {
                var buildingRecord = _buildingRecordMap.GetBuildingRecord(record.objectId);

                var title = string.Format(_localizationManager.Get(record.name), _localizationManager.Get(buildingRecord.name));

                return title;
            }
            else if (record.objectType == GameObjectType.Unit)
            {
                var title = string.Format(_localizationManager.Get(record.name), record.objectsCount);

                return title;
            }
            else
            {
                return _localizationManager.Get(record.name);
            }
        }

        /// <summary>
        /// Same idea for the description, with one more argument: buildings get {0} building name
        /// and {1} objectLevel, units get {0} objectsCount, and cards get {0} card name and {1}
        /// objectLevel. Any other type yields an empty string.
        /// </summary>
        private string GetItemDescriprion(GuideRecord record)
        {
            string text = string.Empty;

            if (record.objectType == GameObjectType.Building)
            {
                var buildingRecord = _buildingRecordMap.GetBuildingRecord(record.objectId);
                text = string.Format(_localizationManager.Get(record.description), _localizationManager.Get(buildingRecord.name), record.objectLevel);
            }
            else if (record.objectType == GameObjectType.Unit)
            {
                text = string.Format(_localizationManager.Get(record.description), record.objectsCount);
            }
            else if (record.objectType == GameObjectType.Card)
            {
                var cardRecord = _cardMap.GetItemById(record.objectId);
                text = string.Format(_localizationManager.Get(record.description), _localizationManager.Get(cardRecord.name), record.objectLevel);
            }

            return text;
        }

        /// <summary>
        /// On any guide update, a claimed quest sends the window Back; otherwise the content is
        /// cleared and rebuilt, because completion may have changed the button.
        /// </summary>
        private void OnGuidemanagerChange()
        {
            if (_guideManager.IsClaimed(_data.Id))
            {
                Back();
            }
            else
            {
                _isComplete = _guideManager.IsCompleted(_data.Id);
                Clear();
                SetInfo();
            }
        }

        /// <summary>
        /// CLAIMED is raised for any quest, so only this window's id triggers Back.
        /// </summary>
        private void GuideManagerOnClaimed(int guidId)
        {
            if (guidId == _data.Id)
            {
                Back();
            }
        }


        /// <summary>
        /// Fixed localization keys for the window title and the rewards heading, set after SetInfo
        /// during ShowEnd.
        /// </summary>
        private void Localize()
        {
            Target.TitleLabel = _localizationManager.Get("captain_quest_up");

            Target.SetRewardBlockTitle(_localizationManager.Get("captain_quest_rewards"));
        }
    }

}
