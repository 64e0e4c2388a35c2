/*
 * Fills the received-reward window each time it opens. ShowStart casts the window's Data to
 * ReceivedRewardWindowData and passes its item to SetData, which sets the view's icon, count and
 * the localized name kept for the info bubble. It then calls Localize for the fixed title, bottom
 * and button texts when the localization language differs from _currentLanguage.
 */
using Common.Data;
using Injection;
using Pirates.Managers;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;
using Records;
using Utilities;

namespace Pirates.UI.Mediators
{
    public class ReceivedRewardWindowMediator : BaseWindowMediator<ReceivedRewardWindowView>
    {
        [Inject]
        private ItemsMap _itemsRecordMap;

        [Inject]
        private ISpriteManager _spriteManager;

        [Inject]
        private LocalizationManager _localizationManager;

        private string _currentLanguage = null;

        public override void ShowStart()
        {
            base.ShowStart();

            // When Data is not a ReceivedRewardWindowData, the early return also skips Localize,
            // so the window opens with neither item nor texts set.
            var data = Data as ReceivedRewardWindowData;
            if (data == null)
            {
                return;
            }          
            SetData(data.ItemData);

            if (_currentLanguage != _localizationManager.Language)
            {
                Localize();
            }
        }

        private void SetData(ItemLevelCount itemData)
        {
            if (itemData == null)
                return;
            // The icon is looked up by id alone, but the name by id and level, so levels of one
            // item share an icon and may differ in name.
            var icon = _itemsRecordMap.GetItemById(itemData.id).icon ;
            var sprite = _spriteManager.GetSprite(icon);
            Target.SetItemIcon(sprite);
            // For a count of 5 this shows "x5".
            Target.SetItemCount("x" + itemData.count);
            // The name is not drawn here; the view shows it in the bubble that appears when its
            // icon is tapped.
            Target.ChestName = _localizationManager.Get(_itemsRecordMap.GetItemByIdAndLevel(itemData.id, itemData.level).name);
        }


        private void OnConfirmButtonClick()
        {
            Close(false);
        }


        private void Localize()
        {
            Target.TitleLabel = _localizationManager.Get("congratulation");
            Target.SetBottomText(_localizationManager.Get("congratulation_bastion"));
            Target.SetConfirmButtontext(_localizationManager.Get(UIText.OK));
        }
    }
}
