/*
 * Mediates the personal account window, which has an info/upgrade tab and a profile tab. Mediate
 * creates and injects a child InfoUpgradeMediator for the info tab and forwards its close, back
 * and data-update events. ShowStart builds a ProfileAccountDataModel from the player profile and
 * the map user, hero, map and clan managers and hands it to the profile tab; between ShowStart and
 * HideStart, name-change events rewrite the matching avatar model and call SetChanged. Profile tab
 * buttons open other windows or queue actions, first setting the window data's tab to Profile.
 */
using System;
using Core;
using Injection;
using Locations;
using Managers;
using Map;
using Net;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.UI.Models;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;
using Pirates.UI.Windows;
using Pirates.Utilities;
using Records;
using Records.Initialization;
using Types;
using Utilities.ExtensionsMethods;
using Utilities;
using ItemRecord = Records.Initialization.ItemRecord;

namespace Pirates.UI.Mediators
{
    public sealed class PersonalAccountWindowMediator : LocalizedWindowMediator<PersonalAccountWindowView>
    {
        [Inject] private IInject _inject;
        [Inject] private PlayerProfile _playerProfile;
        [Inject] private ChangeNameManager _changeNameManager;
        [Inject] private ISpriteManager _spriteManager;
        [Inject] private GerbManager _gerbManager;
        [Inject] private ServerRequest _serverRequest;
        [Inject] private TimeFormat _timeFormat;
        [Inject] private DesignationsRecordMap _designations;
        [Inject] private HeroManager _heroManager;
        [Inject] private ActionManager _actionManager;
        [Inject] private MapManager _mapManager;
        [Inject] private ClanManager _clanManager;
        [Inject] private MapUserManager _mapUserManager;
        [Inject] private ServerTimeManager _serverTimeManager;
        [Inject] private DesignationsRecordMap _designationsRecordMap;
        [Inject] private BoostsManager _boostsManager;
        [Inject] private global::Records.ItemsMap _itemsMap;

        /// <summary>
        /// Child mediator for the info tab, created once per Mediate and driven through ShowStart
        /// and HideStart by this class.
        /// </summary>
        private InfoUpgradeMediator _infoUpgradeMediator;
        /// <summary>
        /// Clan members over the maximum, for example 12 members with a maximum of 50 gives 12/50.
        /// </summary>
        private const string kClanPlayersFormat = "{0}/{1}";
        /// <summary>
        /// Parsed from the clan_max_members designation on each ShowStart; TryParse leaves it at 0
        /// when the value is not an integer.
        /// </summary>
        private int _maxMembersInClan;
        private PersonalAccountWindowData _windowData;
        /// <summary>
        /// The profile tab's model; the name handlers edit it in place instead of rebuilding it.
        /// </summary>
        private ProfileAccountDataModel _model;

        public override void Mediate(object value)
        {
            base.Mediate(value);

            // The child is injected before its Mediate so its dependencies are set when it binds
            // to the info tab view under this window's Id.
            _infoUpgradeMediator = new InfoUpgradeMediator();
            _inject.Inject(_infoUpgradeMediator);
            _infoUpgradeMediator.Mediate(Target.InfoAccountTabView, Id);

            _infoUpgradeMediator.NEED_CLOSE_WINDOW += OnNeedCloseWindow;
            _infoUpgradeMediator.UpdateDataEvent += OnDataUpdated;
            _infoUpgradeMediator.NEED_BACK += OnNeedBack;

            Target.ProfileAccountTabView.ChangeAvatarEvent += OnChangeAvatarClicked;
            Target.ProfileAccountTabView.ChangeNameEvent += OnChangeNameClicked;
            Target.ProfileAccountTabView.ChangeTownNameEvent += OnChangeTownNameClicked;
            Target.ProfileAccountTabView.ChangeTownAvatarEvent += OnChangeTownAvatarClicked;
            Target.ProfileAccountTabView.GotoCoordinatesEvent += OnGoToCoordinatesClicked;
            Target.ProfileAccountTabView.ClanInfoEvent += OnClanInfoClicked;
            Target.ProfileAccountTabView.HeroInfoEvent += OnHeroInfoClicked;
        }

        public override void UnMediate()
        {
            base.UnMediate();

            _infoUpgradeMediator.NEED_CLOSE_WINDOW -= OnNeedCloseWindow;
            _infoUpgradeMediator.UpdateDataEvent -= OnDataUpdated;
            _infoUpgradeMediator.NEED_BACK -= OnNeedBack;

            Target.ProfileAccountTabView.ChangeAvatarEvent -= OnChangeAvatarClicked;
            Target.ProfileAccountTabView.ChangeNameEvent -= OnChangeNameClicked;
            Target.ProfileAccountTabView.ChangeTownNameEvent -= OnChangeTownNameClicked;
            Target.ProfileAccountTabView.ChangeTownAvatarEvent -= OnChangeTownAvatarClicked;
            Target.ProfileAccountTabView.GotoCoordinatesEvent -= OnGoToCoordinatesClicked;
            Target.ProfileAccountTabView.ClanInfoEvent -= OnClanInfoClicked;
            Target.ProfileAccountTabView.HeroInfoEvent -= OnHeroInfoClicked;
        }

        public override void ShowStart()
        {
            base.ShowStart();

            _windowData = Data as PersonalAccountWindowData;

            // Parsed before the model is built, because GetClanAccountDataModel reads
            // _maxMembersInClan.
            int.TryParse(_designations.GetDesignationById("clan_max_members").value, out _maxMembersInClan);

            SetBuildingName(_windowData.CurrentBuilding);

            _infoUpgradeMediator.ShowStart(_windowData);

            // Built fresh on every showing, so values that changed while the window was hidden
            // appear.
            _model = GetProfileAccountData();
            Target.ProfileAccountTabView.SetData(_model);

            // The enum value is used directly as the tab index, so its order has to line up with
            // the tab bar.
            Target.TabBar.SelectedTabIndex = (int)_windowData.Tab;
            
            // Each subscription is removed in HideStart.
            _heroManager.OnChangeName += OnHeroNameChanged;
            _changeNameManager.USER_NAME_CHANGED += OnPlayerNameChanged;
            _mapUserManager.NAME_CHANGED += OnBaseNameChanged;

            // HideStart drops this link again through UnlinkUIs.
            LinkUIKey(UILinkKey.IInfoUpgradeView, Target.InfoAccountTabView);
        }

        public override void HideStart()
        {
            base.HideStart();

            _infoUpgradeMediator.HideStart();

            _heroManager.OnChangeName -= OnHeroNameChanged;
            _changeNameManager.USER_NAME_CHANGED -= OnPlayerNameChanged;
            _mapUserManager.NAME_CHANGED -= OnBaseNameChanged;

            UnlinkUIs();
        }

        private void OnNeedBack()
        {
            Back();
        }

        /// <summary>
        /// Each name handler copies the new name from its manager and calls SetChanged so observers
        /// of that avatar model refresh.
        /// </summary>
        private void OnPlayerNameChanged()
        {
            _model.Player.AvatarModel.Name = _playerProfile.PlayerInfo.UserName;
            _model.Player.AvatarModel.SetChanged();
        }

        private void OnHeroNameChanged()
        {
            _model.Hero.AvatarModel.Name = _heroManager.Name;
            _model.Hero.AvatarModel.SetChanged();
        }

        private void OnBaseNameChanged()
        {
            _model.Town.AvatarModel.Name = _mapUserManager.BaseName;
            _model.Town.AvatarModel.SetChanged();
        }

        private ProfileAccountDataModel GetProfileAccountData()
        {
            return new ProfileAccountDataModel(GetPlayerAccountDataModel(), GetTownAccountDataModel(),
                GetHeroAccountDataModel(), GetClanAccountDataModel());
        }

        private PlayerAccountDataModel GetPlayerAccountDataModel()
        {
            var playerModel = new PlayerAccountDataModel();

            playerModel.AvatarModel = new AvatarNameModel(_playerProfile.PlayerInfo.UserName,
                _spriteManager.GetSprite(_playerProfile.PlayerInfo.UserAvatar));
            playerModel.Power = _playerProfile.PlayerInfo.Rating;
            // TotalTimeInGame is added as seconds and DaysFromStart is converted from
            // milliseconds: 3600 plus 120000 ms gives 3720 seconds, which is then formatted.
            var totalSecondsInGame = _playerProfile.PlayerInfo.TotalTimeInGame + (float)TimeSpan.FromMilliseconds(_serverTimeManager.DaysFromStart).TotalSeconds;
            playerModel.TotalTimeInGame = _timeFormat.BuildFormat(totalSecondsInGame, false, true, true, true, true);

            return playerModel;
        }

        private TownAccountDataModel GetTownAccountDataModel()
        {
            // The town level comes from the window's current building.
            return new TownAccountDataModel
            {
                AvatarModel = new AvatarNameModel(_mapUserManager.BaseName,
                    _spriteManager.GetSprite(_mapUserManager.BaseSkin)),
                Coordinates = TextsUtilites.GetCoordinatesText(_mapManager.UserCoords),
                Level = _windowData.CurrentBuilding.Level
            };
        }

        private HeroAccountDataModel GetHeroAccountDataModel()
        {
            return new HeroAccountDataModel
            {
                AvatarModel = new AvatarNameModel(_heroManager.Name,
                    _spriteManager.GetSprite(_heroManager.Icon_Square)),
                Level = _heroManager.Level,
                Experience = _heroManager.ExperienceInfo
            };
        }

        private ClanAccountDataModel GetClanAccountDataModel()
        {
            var clanModel = new ClanAccountDataModel();

            clanModel.HasClan = _playerProfile.PlayerInfo.HasClan;
            // The label key is UIText.Clan for clan members and clans otherwise; the next line
            // replaces it with the localized text.
            clanModel.ClanButtonName = clanModel.HasClan ? UIText.Clan : "clans";
            clanModel.ClanButtonName = _localizationManager.Get(clanModel.ClanButtonName);
            //если у игрока нет клана, то дальше заполняем не нужно.
            if (!clanModel.HasClan)
            {
                return clanModel;
            }

            clanModel.Gerb = _gerbManager.GetGerb(_playerProfile.PlayerInfo.ClanIcon);
            
            clanModel.Name = _playerProfile.PlayerInfo.ClanName;
            // When the clan is not found in ClanManager, the member text is empty and power is 0,
            // while name and emblem still come from the profile.
            var clan = _clanManager.GetClan(_playerProfile.PlayerInfo.ClanId);
            clanModel.Players = clan != null ? string.Format(kClanPlayersFormat, clan.members.Length, _maxMembersInClan) : string.Empty;
            clanModel.Power = clan != null ? clan.rating : 0;

            return clanModel;
        }

        /// <summary>
        /// The info tab reports a changed building; only the header name is refreshed.
        /// </summary>
        private void OnDataUpdated(LocationBuilding building)
        {
            SetBuildingName(building);
        }

        /// <summary>
        /// Windows opened with CloseAsBack return to the previous window instead of closing.
        /// </summary>
        protected override void OnCloseButton()
        {
            if(_windowData.CloseAsBack)
            {
                Back();
            }
            else
            {
                base.OnCloseButton();
            }
        }

        private void OnNeedCloseWindow()
        {

            Close(false);
        }

        private void SetBuildingName(LocationBuilding building)
        {
            Target.SetBuildingNameAndLevel(_localizationManager.Get(building.BuildingInfo.name), 0);
        }

        /// <summary>
        /// Setting the tab to Profile first means a later ShowStart with this same data selects the
        /// profile tab.
        /// </summary>
        private void OnHeroInfoClicked()
        {
            (Data as PersonalAccountWindowData).Tab = PersonalAccountWindowTab.Profile;
            _windowManager.Open(WindowId.HERO_WINDOW,null,this);
        }

        private void OnClanInfoClicked()
        {
            (Data as PersonalAccountWindowData).Tab = PersonalAccountWindowTab.Profile;
            if (_playerProfile.PlayerInfo.HasClan)
            {
                // The path back to this window carries _windowData; players without a clan land on
                // the search tab of the clan window.
                _actionManager.AddAction(new ActionOpenClanWindow(new PathWindow(Id, _windowData)));
            }
            else
            {
                _actionManager.AddAction(new ActionOpenClanWindow(ClanCreateTabId.SEARCH, new PathWindow(Id, _windowData)));
            }
        }

        private void OnGoToCoordinatesClicked()
        {
            _actionManager.AddAction(new ActionGotoMapCoordinates(_mapManager.UserCoords));
        }

        /// <summary>
        /// Town skin boost category, used as title, category name and lookup key.
        /// </summary>
        private string boostType = "boost_town_skin";
        /// <summary>
        /// Opens the buy-and-use window in boost list state when no town skin boost is active.
        /// Otherwise it uses progress-bar state with the active boost and its item's icon, name and
        /// description.
        /// </summary>
        private void OnChangeTownAvatarClicked()
        {
            (Data as PersonalAccountWindowData).Tab = PersonalAccountWindowTab.Profile;

            BuyAndUseObjectData _buyAndUseData = new BuyAndUseObjectData();
            _buyAndUseData.Title = boostType;
            _buyAndUseData.ActionType = ItemActionType.Boost;

            BoostItem boost = GetActiveBoost(boostType);
            _buyAndUseData.State = boost == null ? ViewState.Boosts : ViewState.ProgressBar;

            if(boost != null)
            {
                _buyAndUseData.Boost = boost;

                // Without a matching item record the state stays ProgressBar, while MainItem and
                // ProgressAction remain unset.
                ItemRecord itemRecord = _itemsMap.GetItemByIdAndLevel(boost.id, boost.level);
                if(itemRecord != null)
                {
                    _buyAndUseData.MainItem = new ObjectData();
                    _buyAndUseData.MainItem.Icon = _spriteManager.GetSprite(itemRecord.icon);
                    _buyAndUseData.MainItem.Title = _localizationManager.Get(itemRecord.name);
                    _buyAndUseData.MainItem.Description = _localizationManager.Get(itemRecord.description);
                    // The lambda captures the boost, so each call reads its current remaining
                    // time.
                    _buyAndUseData.ProgressAction = () => { return boost.RemainingTime; };
                }
            }

            _buyAndUseData.CategoryName = boostType.ToString();

            _windowManager.Open(WindowId.BUY_AND_USE_OBJECT, _buyAndUseData, new PathWindow(Id, Data));
        }


        /// <summary>
        /// Returns the first non-null active boost whose category equals type; only boost_town_skin
        /// can match, so any other type yields null, as do a missing manager and a null or empty
        /// boost list.
        /// </summary>
        private BoostItem GetActiveBoost(string type)
        {
            if(_boostsManager == null || _boostsManager.ActiveBoosts.IsNullOrEmpty())
            {
                return null;
            }

            for(int i = 0; i < _boostsManager.ActiveBoosts.Count; ++i)
            {
                var item = _boostsManager.ActiveBoosts[i];
                if (item == null)
                    continue;

                string category = _boostsManager.GetBoostCategory(item.id);

                switch (type)
                {
                    case "boost_town_skin":
                        if(category == type)
                        {
                            return item;
                        }
                        break;
                    default:
                        break;
                }
            }

            return null;
        }

        private void OnChangeNameClicked()
        {
            (Data as PersonalAccountWindowData).Tab = PersonalAccountWindowTab.Profile;
            _windowManager.Open(WindowId.CHANGE_NAME, ChangeNameWindowData.ChangePlayerName);
        }

        private void OnChangeTownNameClicked()
        {
            (Data as PersonalAccountWindowData).Tab = PersonalAccountWindowTab.Profile;
            _windowManager.Open(WindowId.CHANGE_NAME, ChangeNameWindowData.ChangeBaseName);
        }

        private void OnChangeAvatarClicked()
        {
            (Data as PersonalAccountWindowData).Tab = PersonalAccountWindowTab.Profile;
            _windowManager.Open(true, WindowId.PLAYER_AVATAR, null);
        }
    }
}
