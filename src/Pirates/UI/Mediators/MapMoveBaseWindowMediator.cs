/*
 * Drives the window for moving the player's base to a map cell. ShowStart runs UpdateData, which
 * looks the cell up in the grid. An occupied cell closes this window and queues an action that
 * opens the cell window instead. A free cell gets its title, coordinates and favourite mark, and
 * one change-coords permit item is chosen and shown either with its stock and Apply or with its
 * price and Buy. That record is kept in _item, which Apply and Buy use to queue the buy-and-use
 * action or the move-conditions window. Handlers that UpdateData adds are removed in
 * OnIntentClose.
 */
namespace Pirates.UI.Mediators
{
    using System;
    using System.Linq;
    using Injection;
    using Locations;
    using Locations.Logics;
    using Locations.Managers;
    using Map;
    using Pirates.Managers;
    using Pirates.Managers.Actions;
    using global::Records;
    using global::Records.Initialization;
    using global::Types;
    using UI.Views;
    using global::Utilities;
    using global::Utilities.ExtensionsMethods;
    using ActionManager = global::Managers.ActionManager;
    using BuildingType = Pirates.Types.BuildingType;

    public class MapMoveBaseWindowMediator : BaseWindowMediator<MapMoveBaseWindowView>
    {
        [Inject]
        private LocalizationManager _localization;

        [Inject]
        private MapUserManager _userManager;

        [Inject]
        private MapManager _mapManager;

        [Inject]
        private MapWorldManager _worldManager;

        [Inject]
        private ItemManager _itemManager;

        [Inject]
        private ItemsMap _itemsMap;

        [Inject]
        private ISpriteManager _spriteManager;

        [Inject]
        private RequirementManager _requirementManager;

        [Inject]
        private ActionManager _actionManager;

        [Inject]
        private MapServerRequest _serverRequest;

        [Inject]
        private MapFavoriteManager _favoriteManager;

        [Inject]
        private MapGridManager _gridManager;

        [Inject]
        private LocationModel _locationModel;

        [Inject]
        private MapMoveBaseManager _mapMoveBaseManager;

        [Inject]
        private DesignationsRecordMap _designationRecordMap;

        private int _price;

        /// <summary>
        /// Permit record last picked by HasItem or FillByItem; while it is null, Apply and Buy
        /// queue no action and at most close the window.
        /// </summary>
        private ItemRecord _item;

        /// <summary>
        /// Bastion level below which the novice move item is hidden; read once in Mediate, and -1
        /// when the designation is missing or does not parse.
        /// </summary>
        private int maxChangeSectorLevel;

        private LocationBuildingManager _locationBuildingManager;

        /// <summary>
        /// Cached only once the current location is the player's own; for any other location, or
        /// none, it returns null without caching, so a later call tries again.
        /// </summary>
        private LocationBuildingManager LocationBuildingManager
        {
            get
            {
                if (_locationBuildingManager == null)
                {
                    if (_locationModel == null || _locationModel.Current == null || _locationModel.Current.IsSelf == false)
                    {
                        return null;
                    }

                    _locationBuildingManager = _locationModel.Current.Managers.Get<LocationBuildingManager>();
                }

                return _locationBuildingManager;
            }
        }

        /// <summary>
        /// Example: a designation value of "5" gives 5; a missing record or a value that does not
        /// parse as an integer gives -1.
        /// </summary>
        private int GetMaxChangeSectorLevel()
        {
            var record = _designationRecordMap.GetDesignationById("max_change_sector_level");
            int maxChangeSectorLevel;
            if (record != null &&
                int.TryParse(record.value, out maxChangeSectorLevel ))
            {
                return maxChangeSectorLevel;
            }

            return -1;
        }

        public override void Mediate(object value)
        {
            base.Mediate(value);
            Target.CLICK_FAVOURITE += TargetOnClickFavourite;
            Target.CLICK_APPLY += TargetOnClickApply;
            Target.CLOSE += TargetOnClose;
            Target.CLICK_BUY += TargetOnClickBuy;
            maxChangeSectorLevel = GetMaxChangeSectorLevel();
        }

        public override void UnMediate()
        {
            base.UnMediate();
            Target.CLICK_FAVOURITE -= TargetOnClickFavourite;
            Target.CLICK_APPLY -= TargetOnClickApply;
            Target.CLOSE -= TargetOnClose;
            Target.CLICK_BUY -= TargetOnClickBuy;
        }

        public override void ShowStart()
        {
            base.ShowStart();
            UpdateData();
        }

        /// <summary>
        /// Reaches the grid events through the same Subscribe calls UpdateData used, and runs on
        /// every close, including when the cell was occupied and no handler was added.
        /// </summary>
        protected override void OnIntentClose()
        {
            _locationModel.Loading -= LocationModelOnLoading;
            _locationModel.User.Get<LocationUpgradeLogic>().CHANGE -= LocationUpgradeBuilding;
            _gridManager.Get(WindowData.ServerId).Subscribe(WindowData.Coords).CHANGE -= UpdateData;
            _gridManager.Get(_mapManager.UserServerId).Subscribe(_mapManager.UserCoords).CHANGE -= UpdateData;
            base.OnIntentClose();
        }

        private void UpdateData()
        {
            // A null cell is treated as free water, titled with the "ocean" text and offered for
            // the move; any non-null cell sends the player to that cell's own window.
            var cell = _gridManager.Get(WindowData.ServerId).Get(WindowData.Coords);

            if (cell == null)
            {
                // These subscriptions are added on every call that finds the cell empty, and
                // UpdateData is itself one of the handlers; each event keeps one copy of a handler,
                // so repeated changes do not add more.
                _gridManager.Get(WindowData.ServerId).Subscribe(WindowData.Coords).CHANGE += UpdateData;
                _gridManager.Get(_mapManager.UserServerId).Subscribe(_mapManager.UserCoords).CHANGE += UpdateData;
                _locationModel.Loading += LocationModelOnLoading;
                _locationModel.User.Get<LocationUpgradeLogic>().CHANGE += LocationUpgradeBuilding;
                Target.SetCoords(WindowData.Coords);
                Target.TitleLabel = _localization.Get("ocean");
                Target.IsFavourite = _favoriteManager.IsFavorite(WindowData.Coords);
                Target.HideFavourite = !_worldManager.IsUserServer;

                // Above MaxMoveLevel on a foreign server the window gives way to the cell window;
                // example: command center level 12, cap 10, foreign server.
                if (_userManager.User != null && _userManager.User.commandCenterLevel > _mapManager.MaxMoveLevel
                    && !_worldManager.IsUserServer)
                {
                    OpenMapCell();
                    return;
                }

                // && binds tighter than ||, so the novice permit is chosen when the player is at
                // or below the cap and holds one, or on a foreign server, which here already
                // implies at or below the cap; a null user takes the regular permit. Example:
                // level 8, cap 10, own server, no novice permit in stock gives MapChangeCoords.
                // HasItem also sets _item, which FillByItem replaces.
                if (
                    _userManager.User != null &&
                    (_userManager.User.commandCenterLevel <= _mapManager.MaxMoveLevel
                    && HasItem(ItemTypes.ActionPermit, ItemActionType.MapNoobChangeCoords)
                    || !_worldManager.IsUserServer))
                {
                    Target.SubTitle = _localization.Get(UIText.MAP_BASE_MOVE);
                    FillByItem(ItemTypes.ActionPermit, ItemActionType.MapNoobChangeCoords);
                }
                else
                {
                    Target.SubTitle = _localization.Get(UIText.MAP_BASE_MOVE);
                    FillByItem(ItemTypes.ActionPermit, ItemActionType.MapChangeCoords);
                }
            }
            else
            {
                OpenMapCell();
            }
        }

        private void OpenMapCell()
        {
            // Coordinates and server are read before Close so the queued action carries the values
            // this window was opened with.
            var coords = WindowData.Coords;
            var serverId = WindowData.ServerId;
            Close(false);
            _actionManager.AddAction(new ActionMapOpenCellWindow(coords, serverId));
        }

        private void LocationModelOnLoading(Location location)
        {
            // Loads of other locations are ignored; only the player's own location refreshes the
            // player's own map cell, whose CHANGE UpdateData may watch.
            if (location.IsSelf == false)
            {
                return;
            }

            _mapManager.UpdateCell(_mapManager.UserCoords, _mapManager.UserServerId);
        }

        /// <summary>
        /// The passed value is not used; any upgrade change refreshes the player's own cell.
        /// </summary>
        private void LocationUpgradeBuilding(int i)
        {
            _mapManager.UpdateCell(_mapManager.UserCoords, _mapManager.UserServerId);
        }

        /// <summary>
        /// Uses the first matching record and stores it in _item even when none is held; the count
        /// is the first positive storage value, not a sum. Example: values 0 and 3 give 3 and true;
        /// only zeros give 0 and false.
        /// </summary>
        private bool HasItem(ItemTypes itemType, ItemActionType itemActionType)
        {
            var items = _itemsMap.GetByTypes(itemType, itemActionType);

            if (Enumerable.Any(items))
            {
                var record = items[0];
                _item = record;
                var enumerable = _itemManager.UserStorage.GetItemsByType((int) itemType, itemActionType, 1).Values;
                var count = enumerable.Count > 0
                    ? Enumerable.FirstOrDefault(enumerable, i => i > 0)
                    : 0;
                return count > 0;
            }

            return false;
        }

        /// <summary>
        /// With stock, shows the count (for example "x3") and the Apply layout; without, the price
        /// from RequirementManager and Buy, or no button when HideItem agrees; with no record,
        /// FillBD fills the fallback.
        /// </summary>
        private void FillByItem(ItemTypes itemType, ItemActionType itemActionType)
        {
            var items = _itemsMap.GetByTypes(itemType, itemActionType);

            if (Enumerable.Any(items))
            {
                var record = items[0];
                _item = record;
                var enumerable = _itemManager.UserStorage.GetItemsByType((int) itemType, itemActionType, 1).Values;
                var count = enumerable.Count > 0
                    ? Enumerable.FirstOrDefault(enumerable, i => i > 0)
                    : 0;

                if (record != null)
                {
                    Target.SetIcon(_spriteManager.GetSprite(record.icon));
                    Target.Description = _localization.Get(record.description);

                    if (count <= 0)
                    {
                        _price = _requirementManager.GetPrice(record);
                        Target.InStokeTitle = _localization.Get(UIText.NOT_AVAILABLE);
                        Target.InStoke = string.Empty;
                        Target.Price = _price.ToString();
                        Target.BuyButton = _localization.Get(UIText.BuyAndUse);

                        if (HideItem(record))
                        {
                            Target.SetNone();
                        }
                        else
                        {
                            Target.SetBuy();
                        }
                    }
                    else
                    {
                        Target.InStokeTitle = _localization.Get(UIText.Available);
                        Target.InStoke = "x" + count;
                        Target.ApplyButton = _localization.Get(UIText.Apply);
                        Target.SetApply();
                    }
                }
                else
                {
                    FillBD();
                }
            }
            else
            {
                FillBD();
            }
        }

        /// <summary>
        /// Only the novice move item can be hidden, and only while the own location is current: no
        /// bastion hides it, as does a first bastion below maxChangeSectorLevel. Example: threshold
        /// 5, bastion level 3 hides it, level 5 shows Buy; with -1, any bastion of level 0 or more
        /// keeps it shown.
        /// </summary>
        private bool HideItem(ItemRecord record)
        {
            if (record == null)
            {
                return false;
            }

            if (record.actionType != ItemActionType.MapNoobChangeCoords)
            {
                return false;
            }

            if (LocationBuildingManager == null)
            {
                return false;
            }

            var buildings = LocationBuildingManager.GetByType(BuildingType.Bastion);
            if (buildings.IsNullOrEmpty())
            {
                return true;
            }

            var bastion = Enumerable.FirstOrDefault(buildings);
            if (bastion == null)
            {
                return true;
            }

            return bastion.Level < maxChangeSectorLevel;
        }

        /// <summary>
        /// Fallback when no item record exists: the Apply layout with one unlocalized UIText
        /// constant in the stock title, stock text and button.
        /// </summary>
        private void FillBD()
        {
            Target.SetApply();
            Target.InStokeTitle = UIText.SHUTKA_BD;
            Target.InStoke = UIText.SHUTKA_BD;
            Target.ApplyButton = UIText.SHUTKA_BD;
        }

        /// <summary>
        /// "as" yields null for other data types, and every handler reads Coords and ServerId from
        /// it, so the window must be opened with MapMoveBaseWindowData.
        /// </summary>
        public MapMoveBaseWindowData WindowData
        {
            get { return Data as MapMoveBaseWindowData; }
        }

        /// <summary>
        /// Passes only when every AvailableMove condition holds, an empty list included; then the
        /// window closes and buy-and-use is queued for _item, otherwise the conditions window opens
        /// for _item.
        /// </summary>
        private void TargetOnClickApply()
        {
            var coords = WindowData.Coords;
            var serverId = WindowData.ServerId;
            if (_mapMoveBaseManager.AvailableMove(coords).All(m => m.Condition))
            {
                Close(false);
                OnBuyResourcesSuccess(coords, serverId);
            }
            else if (_item != null)
            {
                _actionManager.AddAction(new ActionMapOpenMoveBaseCondition(_item, coords, serverId, null));
            }
        }

        private void TargetOnClickFavourite()
        {
            var coords = WindowData.Coords;
            var serverId = WindowData.ServerId;
            _windowManager.Open(WindowId.MAP_EDIT_FAVOURITE, new EditorFavouriteWindowData(coords, serverId), this);
        }

        private void TargetOnClose()
        {
            Close(false);
        }

        /// <summary>
        /// Same check and outcomes as Apply, reached from the Buy layout shown when the player
        /// holds none of the item.
        /// </summary>
        private void TargetOnClickBuy()
        {
            var coords = WindowData.Coords;
            var serverId = WindowData.ServerId;
            if (_mapMoveBaseManager.AvailableMove(coords).All(m => m.Condition))
            {
                Close(false);

                if (_item != null)
                {
                    _actionManager.AddAction(new ActionMapBuyAndUseChangeCoords(_item.id, _item.level, coords, serverId));
                }
            }
            else if (_item != null)
            {
                _actionManager.AddAction(new ActionMapOpenMoveBaseCondition(_item, coords, serverId, null));
            }
        }

        private void OnBuyResourcesSuccess(Point coords, int serverId)
        {
            if (_item != null)
            {
                _actionManager.AddAction(new ActionMapBuyAndUseChangeCoords(_item.id, _item.level, coords, serverId));
            }
        }

        private void OnBuyResourcessCancel()
        {
        }
    }
}
