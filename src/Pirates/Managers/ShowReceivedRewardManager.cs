/*
 * Listens for items added through the things manager and opens the received-reward window for the
 * first added item whose record asks for it.
 */
using Common.Data;
using Injection;
using Pirates.Records;
using Pirates.UI;
using Pirates.UI.WindowsData;
using Records.Initialization;


namespace Pirates.Managers {
    /// <summary>
    /// Менеджер, который открывает окошко с ReceivedRewardWindow на добавлении предметов, которым необходим этот фертиг
    /// </summary>
    public class ShowReceivedRewardManager : global::Managers.Manager {
        #region Dependenses

        [Inject]
        private global::Records.ItemsMap _itemsRecordMap;

        [Inject]
        private ThingsManager _thingsManager;

        [Inject] 
        private IWindowsManager _windowsManager;

        #endregion

        #region Constructors & Dispose

        protected override void Initialize () {
            base.Initialize();
            // The subscription made here is removed in Dispose, so the two must stay paired.
            _thingsManager.AddItems += OnAddItems;
        }

        public override void Dispose () {
            base.Dispose();
            _thingsManager.AddItems -= OnAddItems;
        }

        #endregion

        #region Add Items Handler

        void OnAddItems(ItemLevelCount[] items) {
            // A null batch is ignored; an empty batch opens nothing.
            if (items == null) return;

            foreach (var itemLevelCount in items) {
                
                // The record is looked up by id and level and used without a null check, so every
                // added item needs a matching record.
                var itemRecord = _itemsRecordMap.GetItemByIdAndLevel(itemLevelCount.id, itemLevelCount.level);

                if (itemRecord.clientActionType == ItemClientActionType.OpenRewardWindow) {
                    _windowsManager.Open(WindowId.RECEIVED_REWARD,
                                         new ReceivedRewardWindowData(itemLevelCount));
                    // Only one window opens per batch: the loop stops at the first matching item,
                    // and later matches are not shown.
                    return;
                }
            }
        }
        #endregion
    }
}
