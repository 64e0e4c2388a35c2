/*
 * Mediator for the clan rename popup, plus the entity it fills the view with. ShowStart reads the
 * player's count of the rename item, its catalogue record and its buy price, then passes localized
 * texts, the icon and the price to the view. If the record or the price is missing, the popup
 * keeps its previous content. The view's CHANGE event, wired in Mediate and unwired in UnMediate,
 * delivers the typed name to ChangeHandler. ChangeHandler validates the name and queues a rename
 * action whose completion closes the popup.
 */
using Injection;
using Pirates.Managers.Actions;
using Pirates.Managers;
using Pirates.Records;
using Pirates.Types;
using UnityEngine;
using Utilities;
using ItemRecord = Records.Initialization.ItemRecord;
using ItemsMap = Records.ItemsMap;
using Constants;

namespace Pirates.UI.Windows.ClanChangeNamePopup
{
    public class ClanChangeNameEntity
    {
        public string Help;
        public string ClanName;

        public AsyncSprite Icon;
        public string Description;

        public string HaveTitle;
        public int HaveCount;

        public string Price;
        
        public string Buy;
        public string Apply;
    }

    public class ClanChangeNamePopupMediator : BaseWindowMediator<ClanChangeNamePopupView>
    {
        [Inject]
        LocalizationManager _localization;
        [Inject]
        ItemManager _itemManager;
        [Inject]
        ItemsMap _itemsMap;
        [Inject]
        PlayerInfo _playerInfo;
        [Inject]
        ISpriteManager _spriteManager;
        [Inject]
        RequirementRecordMap _requirementRecordMap;
        [Inject]
        global::Managers.ActionManager _actionManager;
        [Inject]
        INotificationManager _notification;

        public override void Mediate(object value)
        {
            base.Mediate(value);

            Target.CHANGE += ChangeHandler;
        }

        public override void UnMediate()
        {
            Target.CHANGE -= ChangeHandler;

            base.UnMediate();
        }

        public override void ShowStart()
        {
            base.ShowStart();

            var count = _itemManager.UserStorage.GetItemValue(Pirates.Types.ItemId.ChangeClanName);
            var item = _itemsMap.GetItemById(Pirates.Types.ItemId.ChangeClanName);
            if (item == null)
            {
                return;
            }

            var priceItem = GetItem();
            if (priceItem == null)
            {
                return;
            }
            
            // The title is set only after both lookups succeed, so an early return leaves the
            // title unchanged as well.
            Target.TitleLabel = _localization.Get("clan_name");

            var entity = new ClanChangeNameEntity();
            entity.Help = _localization.Get("clan_name_help");
            entity.ClanName = _playerInfo.ClanName;

            entity.Icon = _spriteManager.GetSprite(item.icon);
            entity.Description = _localization.Get(item.description);

            entity.HaveTitle = _localization.Get("you_have");
            entity.HaveCount = count;

            // Concatenating with the empty string turns the numeric price into text.
            entity.Price = string.Empty + priceItem.value;

            entity.Buy = _localization.Get(UIText.BuyAndUse);
            entity.Apply = _localization.Get(UIText.Apply);

            Target.SetContent(entity);
        }

        /// <summary>
        /// Checks run in this order. A null name is ignored silently. A name that is blank after
        /// trimming gets the empty-name error. A name shorter than GameConstants.MinClanNameLength
        /// gets the help text as its error. A name equal to the current one, ignoring case, gets
        /// err_change. For example, "  ab " trims to "ab" and fails when the minimum length is 3.
        /// </summary>
        private void ChangeHandler(string name)
        {
            if (name == null)
            {
                return;
            }
            name = name.Trim();
            if (name.Length == 0)
            {
                _notification.NotifyError(_localization.Get(UIText.ErrorClanName));
                return;
            }
            if (name.Length < GameConstants.MinClanNameLength)
            {
                _notification.NotifyError(_localization.Get("clan_name_help"));
                return;
            }
            // Compares with the current name case-insensitively using culture-sensitive ToLower;
            // _playerInfo.ClanName must not be null.
            if (name.ToLower() != _playerInfo.ClanName.ToLower())
            {
                // The popup stays open until the queued action calls CompleteHandler.
                _actionManager.AddAction(CompleteHandler, null, 
                    new ActionChangeClanName(name));
            }
            else
            {
                _notification.NotifyError(_localization.Get("err_change"));
            }
            
        }

        private void CompleteHandler()
        {
            Close(false);
        }

        /// <summary>
        /// Looks up the buy requirement for one rename item and returns its first entry; ShowStart
        /// treats null as no price available.
        /// </summary>
        private RequirementItemRecord GetItem()
        {
            var price = _requirementRecordMap.Get(GameObjectType.Item, GameActionType.Buy,
                Pirates.Types.ItemId.ChangeClanName,
                1);
            return price.GetFirst();
        }
    }
}
