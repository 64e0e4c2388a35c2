/*
 * Builds the training-quest list window from a guide proxy and keeps it in sync with that proxy.
 * ShowEnd asks the guide manager for a proxy; if the proxy is empty the window closes. Otherwise
 * it fills one recommended block and four group blocks, then rebuilds them on every proxy CHANGE.
 * The four group blocks are given the view's single main pool and pool list, so rows released by
 * one block can be reused by another. Info clicks open a guide-info window, and reward clicks are
 * throttled before reaching the guide manager. OnIntentClose and UnMediate release the proxy.
 */
namespace Pirates.UI.Mediator
{
    using Injection;
    using System;
    using System.Linq;
    using Pirates.Managers;
    using Pirates.Records;
    using Pirates.Types;
    using Pirates.UI.Views;
    using Pirates.UI.WindowsData;
    using UnityEngine;
    using UnityEngine.UI;
    using global::Utilities;

    public class TrainingQuestListWindowMediator : BaseWindowMediator<TrainingQuestListWindowView>
    {
        [Inject]
        private GuideManager _guideManager;
        [Inject]
        private LocalizationManager _localizationManager;
        [Inject]
        private ISpriteManager _spriteManager;
        [Inject]
        private BuildingRecordMap _buildingRecordMap;
        [Inject]
        private UnitRecordMap _unitMap;
        [Inject]
        private CardsRecordMap _cardMap;
        private IGuideProxy _currectProxy;
        private float _lastClick;

        /// <summary>
        /// Every block forwards info clicks to the same handler, but only the four group blocks
        /// expose a pick-up event. Each group block gets the same pool object and pool list, which
        /// must happen before any AddItem or Clear call on it.
        /// </summary>
        public override void Mediate(object value)
        {
            base.Mediate(value);
            this.Target.RecommendedBlock.QUEST_INFO_CLICK += new Action<int>(this.OnQuestInfoClick);
            this.Target.CompletedBlock.QUEST_INFO_CLICK += new Action<int>(this.OnQuestInfoClick);
            this.Target.CompletedBlock.PICK_UP_CLICK += new Action<int>(this.OnPickRewardClick);
            this.Target.CountsructBlock.QUEST_INFO_CLICK += new Action<int>(this.OnQuestInfoClick);
            this.Target.CountsructBlock.PICK_UP_CLICK += new Action<int>(this.OnPickRewardClick);
            this.Target.KnowlageBlock.QUEST_INFO_CLICK += new Action<int>(this.OnQuestInfoClick);
            this.Target.KnowlageBlock.PICK_UP_CLICK += new Action<int>(this.OnPickRewardClick);
            this.Target.TroopsBlock.QUEST_INFO_CLICK += new Action<int>(this.OnQuestInfoClick);
            this.Target.TroopsBlock.PICK_UP_CLICK += new Action<int>(this.OnPickRewardClick);
            this.Target.RecommendedBlock.Initialize();
            this.Target.CompletedBlock.Initialize(this.Target.MainPool, this.Target.PoolList);
            this.Target.CountsructBlock.Initialize(this.Target.MainPool, this.Target.PoolList);
            this.Target.KnowlageBlock.Initialize(this.Target.MainPool, this.Target.PoolList);
            this.Target.TroopsBlock.Initialize(this.Target.MainPool, this.Target.PoolList);
        }

        /// <summary>
        /// Unsubscribes exactly the handlers added in Mediate, then releases the proxy;
        /// DisposeGuide tolerates an earlier release in OnIntentClose.
        /// </summary>
        public override void UnMediate()
        {
            base.UnMediate();
            this.Target.RecommendedBlock.QUEST_INFO_CLICK -= new Action<int>(this.OnQuestInfoClick);
            this.Target.CompletedBlock.QUEST_INFO_CLICK -= new Action<int>(this.OnQuestInfoClick);
            this.Target.CompletedBlock.PICK_UP_CLICK -= new Action<int>(this.OnPickRewardClick);
            this.Target.CountsructBlock.QUEST_INFO_CLICK -= new Action<int>(this.OnQuestInfoClick);
            this.Target.CountsructBlock.PICK_UP_CLICK -= new Action<int>(this.OnPickRewardClick);
            this.Target.KnowlageBlock.QUEST_INFO_CLICK -= new Action<int>(this.OnQuestInfoClick);
            this.Target.KnowlageBlock.PICK_UP_CLICK -= new Action<int>(this.OnPickRewardClick);
            this.Target.TroopsBlock.QUEST_INFO_CLICK -= new Action<int>(this.OnQuestInfoClick);
            this.Target.TroopsBlock.PICK_UP_CLICK -= new Action<int>(this.OnPickRewardClick);
            this.DisposeGuide();
        }

        /// <summary>
        /// The proxy is created here, not in Mediate, so each showing works on a fresh reference.
        /// CHANGE is subscribed only after AddItems has filled the lists once.
        /// </summary>
        public override void ShowEnd()
        {
            base.ShowEnd();
            this._currectProxy = this._guideManager.CreateReference();
            if (this._currectProxy.IsEmpty)
            {
                this.Close(false);
            }
            else
            {
                this.AddItems();
                this._currectProxy.CHANGE += new Action(this.ProxyChangeCallBack);
                this.Localize();
            }
            // In a Unity ScrollRect a vertical normalized position of 1 is the top, so the list
            // always opens scrolled to its start.
            this.Target.ScrollRect.verticalNormalizedPosition = 1f;
            // Registers the recommended info button and the completed block under UI link keys;
            // HideStart removes the links through UnlinkUIs.
            this.LinkUIKey(UILinkKey.TrainingQuestListWindowView_RecommendedItemBlockView_QuestInfoButton, this.Target.RecommendedBlock.QuestInfoButton);
            this.LinkUIKey(UILinkKey.TrainingQuestListWindowView_CompletedBlock, this.Target.CompletedBlock);
        }

        public override void HideStart()
        {
            base.HideStart();
            this.UnlinkUIs();
        }

        /// <summary>
        /// Returns all rows to the shared pool before the proxy is disposed, while the blocks still
        /// hold them.
        /// </summary>
        protected override void OnIntentClose()
        {
            base.OnIntentClose();
            this.ClearItems();
            this.DisposeGuide();
        }

        /// <summary>
        /// Also called on each proxy change after ClearItems, so the recommended block is refreshed
        /// along with the lists.
        /// </summary>
        private void AddItems()
        {
            this.AddRecommendedItem();
            this.AddCompletedItems();
            this.AddCounstructItems();
            this.AddKnowlageItems();
            this.AddTroopsItems();
        }

        /// <summary>
        /// The proxy's Current record fills this block, and AddItems skips that same record in the
        /// lists so it is not shown twice. With no current record the block is hidden. Cards fit
        /// their icon by height, keep no aspect lock and show no background; buildings fit by width
        /// and show the background.
        /// </summary>
        private void AddRecommendedItem()
        {
            TrainingRecommendedQuestView recommendedBlock = this.Target.RecommendedBlock;
            if (this._currectProxy.Current != null)
            {
                GuideRecord guideRecord = this._currectProxy.Current;
                recommendedBlock.gameObject.SetActive(true);
                recommendedBlock.SetId(guideRecord.id);
                recommendedBlock.SetQuestTitle(this._currectProxy.GetTitle(guideRecord));
                recommendedBlock.SetQuestDescription(this.GetItemDescriprion(guideRecord));
                recommendedBlock.SetIcon(this._spriteManager.GetSprite(guideRecord.image), guideRecord.objectType == GameObjectType.Card ? ImageOverride.Type.ByHeight : ImageOverride.Type.ByWidth, guideRecord.objectType == GameObjectType.Building);
                recommendedBlock.SetPrespectiveAsset(guideRecord.objectType == GameObjectType.Card);
            }
            else
            {
                recommendedBlock.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Completed quests are the only list built with the pick-up button visible.
        /// </summary>
        private void AddCompletedItems()
        {
            GuideRecord[] records = this._currectProxy.Completed;
            this.AddItems(this.Target.CompletedBlock, records, true);
        }

        /// <summary>
        /// Takes the first proxy category whose type is Building. If none exists, null is passed
        /// and AddItems hides the block.
        /// </summary>
        private void AddCounstructItems()
        {
            GuidCategory category = (from x in this._currectProxy.Collection
                where (x.Category == GameObjectType.Building)
                select x).FirstOrDefault<GuidCategory>();
            this.AddItems(this.Target.CountsructBlock, (category != null) ? category.Collection : null, false);
        }

        private void AddKnowlageItems()
        {
            GuidCategory category = (from x in this._currectProxy.Collection
                where (x.Category == GameObjectType.Card)
                select x).FirstOrDefault<GuidCategory>();
            this.AddItems(this.Target.KnowlageBlock, (category != null) ? category.Collection : null, false);
        }

        private void AddTroopsItems()
        {
            GuidCategory category = (from x in this._currectProxy.Collection
                where (x.Category == GameObjectType.Unit)
                select x).FirstOrDefault<GuidCategory>();
            this.AddItems(this.Target.TroopsBlock, (category != null) ? category.Collection : null, false);
        }

        private void ClearItems()
        {
            this.Target.CompletedBlock.Clear();
            this.Target.CountsructBlock.Clear();
            this.Target.KnowlageBlock.Clear();
            this.Target.TroopsBlock.Clear();
        }

        /// <summary>
        /// The block's visibility comes from the number of rows actually added, not from the list
        /// length. For example, a list of [current record, null] adds 0 rows and the block is
        /// hidden. Rows show the proxy title rather than the formatted description that the
        /// recommended block uses.
        /// </summary>
        private void AddItems(TrainingQuestGroupItemView groupItem, GuideRecord[] questList, bool showPickUpButton = false)
        {
            int addedCount = 0;
            if ((questList != null) && (questList.Length > 0))
            {
                groupItem.gameObject.SetActive(true);
                foreach (GuideRecord record in questList)
                {
                    // ReferenceEquals compares object identity, so a different record with the
                    // same id would still be listed.
                    if ((record != null) && !ReferenceEquals(this._currectProxy.Current, record))
                    {
                        addedCount++;
                        TrainingQuestItemView itemView = groupItem.AddItem();
                        itemView.SetId(record.id);
                        itemView.SetQuestDescription(this._currectProxy.GetTitle(record));
                        itemView.SetPickUpButtonText(this._localizationManager.Get("quest_get_reward"));
                        itemView.SetIcon(this._spriteManager.GetSprite(record.image), record.objectType == GameObjectType.Card ? ImageOverride.Type.ByHeight : ImageOverride.Type.ByWidth, record.objectType == GameObjectType.Building);
                        itemView.SetPrespectiveAsset(record.objectType == GameObjectType.Card);
                        itemView.PickUpState(showPickUpButton);
                    }
                }
            }
            groupItem.gameObject.SetActive(addedCount > 0);
        }

        /// <summary>
        /// Fills the record's localized template with arguments chosen by object type: building
        /// name and level, unit count, or card name and level. Any other type yields an empty
        /// string.
        /// </summary>
        private string GetItemDescriprion(GuideRecord record)
        {
            string description = string.Empty;
            switch (record.objectType)
            {
                case GameObjectType.Building:
                {
                    BuildingRecord buildingRecord = this._buildingRecordMap.GetBuildingRecord(record.objectId);
                    description = string.Format(this._localizationManager.Get(record.description), this._localizationManager.Get(buildingRecord.name), record.objectLevel);
                    break;
                }
                case GameObjectType.Unit:
                    description = string.Format(this._localizationManager.Get(record.description), record.objectsCount);
                    break;

                case GameObjectType.Card:
                {
                    CardRecord cardRecord = this._cardMap.GetItemById(record.objectId);
                    description = string.Format(this._localizationManager.Get(record.description), this._localizationManager.Get(cardRecord.name), record.objectLevel);
                    break;
                }
            }
            return description;
        }

        /// <summary>
        /// The id comes from the clicked row and is passed unchanged into the guide-info window
        /// data.
        /// </summary>
        private void OnQuestInfoClick(int id)
        {
            this._windowManager.Open(true, WindowId.GUIDE_INFO, new TrainingQuestInfoWindowData(id));
        }

        /// <summary>
        /// Time.time is in seconds. With _lastClick at 10.0, a click at 10.3 is dropped and one at
        /// 10.6 is sent. Because _lastClick starts at 0, a click within the first half second of
        /// game time is dropped as well.
        /// </summary>
        private void OnPickRewardClick(int id)
        {
            if ((Time.time - this._lastClick) > 0.5f)
            {
                this._lastClick = Time.time;
                this._guideManager.Take(id);
            }
        }

        /// <summary>
        /// Once the proxy becomes empty the window goes back instead of showing empty lists.
        /// Otherwise every row is pooled and rebuilt from the proxy's current state.
        /// </summary>
        private void ProxyChangeCallBack()
        {
            if (this._currectProxy.IsEmpty)
            {
                this.Back();
            }
            else
            {
                this.ClearItems();
                this.AddItems();
            }
        }

        private void Localize()
        {
            this.Target.TitleLabel = this._localizationManager.Get("captain_quests_up");
            this.Target.RecommendedBlock.SetBlockTitle(this._localizationManager.Get("captain_quests_recommend"));
            this.Target.CompletedBlock.SetBlockTitle(this._localizationManager.Get("quest_completed"));
            this.Target.CountsructBlock.SetBlockTitle(this._localizationManager.Get("push_notif_bldngs"));
            this.Target.KnowlageBlock.SetBlockTitle(this._localizationManager.Get("push_notif_researches_hint"));
            this.Target.TroopsBlock.SetBlockTitle(this._localizationManager.Get("unit_creation"));
        }

        /// <summary>
        /// Nulling the field after Dispose makes a second call a no-op; UnMediate and OnIntentClose
        /// can both reach this.
        /// </summary>
        private void DisposeGuide()
        {
            if (this._currectProxy != null)
            {
                this._currectProxy.Dispose();
                this._currectProxy = null;
            }
        }
    }
}
