/*
 * Drives the map window that shows one player's base. On show, it reads the map user stored in the
 * current grid cell at the window's coordinates, fills a MapPlayerBaseEntity, picks one of the
 * view's states (own base, clan base or enemy base) and hands both to the view. Button events from
 * the view are wired in Mediate and unwired in UnMediate. Each handler either queues an action on
 * ActionManager or opens another window. UpdateData runs again whenever that grid cell raises
 * CHANGE, and the subscription is dropped in OnIntentClose. If the cell has no user, the window
 * backs out and queues the plain cell window for the same coordinates and server.
 */
using System;
using Injection;
using Managers;
using Map;
using Pirates;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.UI;
using Pirates.UI.Mediators;
using Pirates.UI.Views;
using Pirates.UI.Windows;
using Pirates.UI.WindowsData;
using Records;
using UnityEngine;
using Utilities;

namespace Pirates.UI.Mediators
{
    public class MapPlayerBaseInfoWindowMediator : BaseWindowMediator<MapPlayerBaseInfoWindowView>
    {
        [Inject]
        private MapFavoriteManager _favoriteManager;

        [Inject]
        private MapGridManager _gridManager;

        [Inject]
        private LocalizationManager _localization;

        [Inject]
        private MapUserRecordMap _mapUserRecordMap;
        
        [Inject]
        private ISpriteManager _spriteManager;

        [Inject]
        private PlayerInfo _playerInfo;

        [Inject]
        private ItemsMap _itemsMap;

        [Inject]
        private INotificationManager _notificationManager;

        [Inject]
        private MapWorldManager _mapWorldManager;

        [Inject]
        private MapManager _mapManager;

        [Inject]
        private ActionManager _actionManager;

        [Inject]
        private MapUserMarchManager _mapUserMarchManager;
        
        [Inject]
        private MapActiveMarchesManager _activeMarchesManager;
        
        [Inject]
        private MapLocationSkinsRecordMap _mapLocationSkinsRecordMap;
        
        /// <summary>
        /// Set by UpdateData and read by the attack, fast attack, spy and storm handlers, so those
        /// handlers depend on UpdateData having run. It is reset to false at the start of every
        /// UpdateData, so it always follows the latest cell data.
        /// </summary>
        private bool _isShield;

        public MapPlayerBaseInfoWindowMediator()
        {
        }

        /// <summary>
        /// Every handler added here has a matching removal in UnMediate; the two lists must stay in
        /// step when a button is added. The enemy attack button is also registered under a UI link
        /// key.
        /// </summary>
        public override void Mediate(object value)
        {
            base.Mediate(value);
            Target.CLICK_FAVOURITE += TargetOnClickFavourite;
            Target.MY_CLICK += TargetOnMyClick;
            Target.CLAN_HELP += TargetOnClanHelp;
            Target.CLAN_REINFORCEMENT += TargetOnClanReinforcement;
            Target.ENEMY_ATTACK += TargetOnEnemyAttack;
            Target.ENEMY_AUTO_ATTACK += TargetOnEnemyAutoAttack;
            Target.ENEMY_SPY += TargetOnEnemySpy;
            Target.ENEMY_STORM += TargetOnEnemyStorm;
            Target.PLAYER_INFO += TargetOnPlayerInfo;

            LinkUIKey(UILinkKey.MapPlayerBaseInfoWindowView_EnemyAttackButton, Target.EnemyAttackButton);
        }

        public override void UnMediate()
        {
            base.UnMediate();
            Target.CLICK_FAVOURITE -= TargetOnClickFavourite;
            Target.MY_CLICK -= TargetOnMyClick;
            Target.CLAN_HELP -= TargetOnClanHelp;
            Target.CLAN_REINFORCEMENT -= TargetOnClanReinforcement;
            Target.ENEMY_ATTACK -= TargetOnEnemyAttack;
            Target.ENEMY_AUTO_ATTACK -= TargetOnEnemyAutoAttack ;
            Target.ENEMY_SPY -= TargetOnEnemySpy;
            Target.ENEMY_STORM -= TargetOnEnemyStorm;
            Target.PLAYER_INFO -= TargetOnPlayerInfo;
        }

        /// <summary>
        /// Fast attack passes the same two gates as attack, spy and storm: the map being viewed
        /// must be the user's own server, and the base must not be shielded. It then queues an
        /// Attack march with MapFightMode.Fast instead of MapFightMode.User.
        /// </summary>
        private void TargetOnEnemyAutoAttack()
        {
            if (!_mapWorldManager.IsUserServer)
            {
                NotifyBaseOnAnotherServer();
                return;
            }

            if (_isShield)
            {
                NotifyBaseOnSheild();
                return;
            }

            _actionManager.AddAction(new ActionMapOpenMarch(MarchCreateType.Attack, WindowData.Coords,
                WindowData.ServerId, MapFightMode.Fast));
        }
        
        /// <summary>
        /// Does nothing once the cell no longer holds a user. This window's Id and Data are passed
        /// on as a PathWindow.
        /// </summary>
        private void TargetOnPlayerInfo()
        {
            if (MapUser != null)
            {
                _actionManager.AddAction(new ActionOpenPlayerInfo(MapUser.id, PlayerInfoTab.Player, new PathWindow(Id, Data)));
            }
        }

        /// <summary>
        /// Uses the same server and shield gates as the other enemy actions. Note that
        /// ActionMapOpenStormMarch takes the server id first and the coordinates second, the
        /// reverse of ActionMapOpenMarch.
        /// </summary>
        private void TargetOnEnemyStorm()
        {
            if (!_mapWorldManager.IsUserServer)
            {
                NotifyBaseOnAnotherServer();
                return;
            }

            if (_isShield)
            {
                NotifyBaseOnSheild();
                return;
            }

            _actionManager.AddAction(new ActionMapOpenStormMarch(WindowData.ServerId, WindowData.Coords));
        }

        /// <summary>
        /// Queues a Spy march in MapFightMode.User once the server and shield checks pass.
        /// </summary>
        private void TargetOnEnemySpy()
        {
            if (!_mapWorldManager.IsUserServer)
            {
                NotifyBaseOnAnotherServer();
                return;
            }

            if (_isShield)
            {
                NotifyBaseOnSheild();
                return;
            }

            _actionManager.AddAction(new ActionMapOpenMarch(MarchCreateType.Spy, WindowData.Coords, WindowData.ServerId, MapFightMode.User));
        }


        /// <summary>
        /// Queues a normal Attack march in MapFightMode.User once the server and shield checks
        /// pass.
        /// </summary>
        private void TargetOnEnemyAttack()
        {
            if (!_mapWorldManager.IsUserServer)
            {
                NotifyBaseOnAnotherServer();
                return;
            }

            if (_isShield)
            {
                NotifyBaseOnSheild();
                return;
            }

            _actionManager.AddAction(new ActionMapOpenMarch(MarchCreateType.Attack, WindowData.Coords, WindowData.ServerId, MapFightMode.User));
        }

        /// <summary>
        /// Reinforcement has no server or shield check; it queues a Support march to the clan
        /// member's coordinates.
        /// </summary>
        private void TargetOnClanReinforcement()
        {
            _actionManager.AddAction(new ActionMapOpenMarch(MarchCreateType.Support, WindowData.Coords, WindowData.ServerId, MapFightMode.User));
        }

        /// <summary>
        /// Closes this window first and then the whole map through MapManager.
        /// </summary>
        private void TargetOnMyClick()
        {
            Close(false);
            _mapManager.Close();
        }

        /// <summary>
        /// Opens the resource-sending window for the user's id and coordinates, with this mediator
        /// as the opener. Nothing opens if the cell has lost its user.
        /// </summary>
        private void TargetOnClanHelp()
        {
            if (MapUser != null)
            {
                this._windowManager.Open(WindowId.SEND_RESOURCE, new SendResourceWindowData(MapUser.id, MapUser.coords), this);
            }
        }

        /// <summary>
        /// Looks up the localized shield error text at the moment of the click.
        /// </summary>
        private void NotifyBaseOnSheild()
        {
            _notificationManager.NotifyError(_localization.Get(UIText.ERR_MAP_SHIELD));
        }

        /// <summary>
        /// Shown when an enemy action is tried while viewing a server other than the user's own.
        /// </summary>
        private void NotifyBaseOnAnotherServer()
        {
            _notificationManager.NotifyError(_localization.Get(UIText.ERR_MAP_OTHER_ARCH));
        }

        /// <summary>
        /// Gets the cell subscription for the same coordinates and removes OnChangeMapCell before
        /// the base close logic runs. Without this step, later changes to that cell would keep
        /// calling UpdateData after the window has gone.
        /// </summary>
        protected override void OnIntentClose()
        {
            _gridManager.Current.Subscribe(WindowData.Coords).CHANGE -= OnChangeMapCell;
            base.OnIntentClose();
        }

        /// <summary>
        /// Runs UpdateData with OnException as the error handler, so a failure while building the
        /// content sends the window back instead of leaving it half filled.
        /// </summary>
        public override void ShowStart()
        {
            base.ShowStart();
            ActionExtentions.SafeInvoke(UpdateData, OnException);
        }

        /// <summary>
        /// The exception argument is not used, and UpdateData passes null here itself.
        /// </summary>
        private void OnException(Exception exception)
        {
            Back();
        }

        /// <summary>
        /// Steps run in this order: reset the shield flag, check the grid and data, subscribe to
        /// cell changes, read the user once, then fill the entity, set the state and push the
        /// content.
        /// </summary>
        private void UpdateData()
        {
            _isShield = false;
            var grid = _gridManager.Current;
            // With no current grid, or data of another type, there is nothing to show, so the
            // window backs out.
            if (grid == null || WindowData == null)
            {
                Back();
                OnException(null);
                return;
            }
            // Subscribes on every call, including each call from OnChangeMapCell; the event keeps
            // one copy of a handler, so the one removal in OnIntentClose clears it.
            grid.Subscribe(WindowData.Coords).CHANGE += OnChangeMapCell;

            // MapUser looks the cell up again on every access, so it is read once here to keep all
            // fields from the same lookup.
            var user = MapUser;
            if (user != null)
            {
                var entity = new MapPlayerBaseEntity();

                entity.IsFavourite = _favoriteManager.IsFavorite(WindowData.Coords);
                entity.IsFavouriteAvailable = _mapWorldManager.IsUserServer;
                
                // The skin record is keyed by skin id and command center level. When no record
                // matches, the fixed sprite name "icon_shutka" is used instead.
                var commandCenter = _mapLocationSkinsRecordMap.Get(user.skinId, user.commandCenterLevel);
                entity.Title = user.baseName;
                entity.Desctiption = _localization.Get(UIText.MAP_PLAYER_CITY_DESCRIPTION);
                entity.Coords = WindowData.Coords;
                entity.Icon = commandCenter != null
                    ? _spriteManager.GetSprite(commandCenter.icon)
                    : _spriteManager.GetSprite("icon_shutka");
                // For example, with level 5 the text is the localized Lvl_b string followed by ":
                // 5".
                entity.Level = _localization.Get(UIText.Lvl_b) + ": " + user.commandCenterLevel;
                entity.UserName = user.name;
                entity.PowerTitle = _localization.Get("power");
                entity.Power = user.ToRatingString();
                entity.UserClanTitle = _localization.Get(UIText.Clan);
                entity.UserIcon = _spriteManager.GetSprite(user.icon);
                if (user.clanInfo != null)
                {
                    entity.UserClanName = user.clanInfo.name;
                }
                else
                {
                    entity.UserClanName = _localization.Get(UIText.CLAN_ABSENT);
                }

                // Checks run in this order: own base first, then the same clan (the player must
                // have a clan and the user's clanInfo must exist with a matching id), else enemy.
                // Only the enemy branch checks Shield, so own and clan bases never set _isShield.
                if (_playerInfo.UserId == user.id)
                {
                    Target.SetState(MapPlayerBaseInfoWindowView.States.My);
                    entity.SubTitle = _localization.Get(UIText.MAP_PLAYER_CITY_YOURS);
                    entity.MyButton = _localization.Get(UIText.REVIEW);
                    entity.IsSubTitle = true;
                }
                else if (_playerInfo.HasClan && user.clanInfo != null && _playerInfo.ClanId == user.clanInfo.id)
                {
                    Target.SetState(MapPlayerBaseInfoWindowView.States.Clan);
                    entity.SubTitle = _localization.Get(UIText.MAP_PLAYER_CITY_CLAN);
                    entity.IsSubTitle = true;
                    entity.ClanReinForcementButton = _localization.Get(UIText.REINFORCEMENT);
                    entity.ClanHelpButton = _localization.Get(UIText.TO_HELP);
                }
                else
                {
                    Target.SetState(MapPlayerBaseInfoWindowView.States.Enemy);
                    // A shielded enemy still gets all four enemy button texts. The handlers refuse
                    // the action with an error, based on _isShield.
                    if (user.Shield)
                    {
                        _isShield = true;

                        entity.IsSubTitle = true;
                        entity.SubTitle = _localization.Get(UIText.MAP_PLAYER_CITY_SHIELD);
                    }

                    entity.EnemyAttackButton = _localization.Get(UIText.Attack);
                    entity.EnemyAutoAttackButton = _localization.Get(UIText.FAST_ATTACK);
                    entity.EnemySpyButton = _localization.Get(UIText.TO_SPY);
                    entity.EnemyStormButton = _localization.Get(UIText.TO_STORM);
                }

                // Runs last, so an in-battle subtitle replaces any subtitle set above, including
                // the "yours", clan or shield text.
                if (user.inBattle)
                {
                    entity.IsSubTitle = true;
                    entity.SubTitle = _localization.Get(UIText.MAP_DEPOS_ATTACK);
                }
                // Passed to the view, which forwards it to its shader switcher.
                entity.IsUserServer = _mapWorldManager.IsUserServer;
                Target.SetContent(entity);
            }
            else
            {
                // The coordinates and server id are copied into locals before Back() and then used
                // to queue the cell window for the same spot.
                var coords = WindowData.Coords;
                var serverId = WindowData.ServerId;
                Back();
                _actionManager.AddAction(new ActionMapOpenCellWindow(coords, serverId));
            }
        }

        /// <summary>
        /// Handler for the cell's CHANGE event. It rebuilds the content with the same error
        /// handling as ShowStart.
        /// </summary>
        private void OnChangeMapCell()
        {
            ActionExtentions.SafeInvoke(UpdateData, OnException);
        }

        /// <summary>
        /// Returns null when the grid has no cell at WindowData.Coords. Otherwise it returns
        /// whatever MapUser the cell carries.
        /// </summary>
        public MapUser MapUser
        {
            get
            {
                var cell = _gridManager.Current.Get(WindowData.Coords);
                if (cell != null)
                {
                    var user = cell.GetData<MapUser>();
                    return user;
                }

                return null;
            }
        }

        /// <summary>
        /// Casts Data with `as`, so data of another type gives null, which UpdateData treats as a
        /// reason to back out.
        /// </summary>
        public MapPlayerBaseWindowData WindowData
        {
            get { return Data as MapPlayerBaseWindowData; }
        }
        
        /// <summary>
        /// Opens the favourite editor with this window as the opener. The button is only shown when
        /// IsFavouriteAvailable, which UpdateData sets from IsUserServer.
        /// </summary>
        private void TargetOnClickFavourite()
        {
            this._windowManager.Open(WindowId.MAP_EDIT_FAVOURITE, new EditorFavouriteWindowData(WindowData.Coords, WindowData.ServerId), this);
        }
    }
}
