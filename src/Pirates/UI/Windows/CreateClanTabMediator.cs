/*
 * Drives the create-clan tab: it fills a CreateClanTabView with localized labels and the values
 * kept in Data, reacts to the view's buttons, and turns a valid name into a pair of queued actions
 * that pay the clan price and then create the clan. Initialize must run before Show, because it
 * builds the clan type list, subscribes to the view and creates the GerbMediator that Show and the
 * handlers use. Region and flag choices are made in other windows. The region result comes back
 * through the window manager's HIDE event, while name and description are kept in Data while the
 * flag editor is open.
 */
using System.Collections.Generic;
using Constants;
using Injection;
using Managers;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Records;
using Pirates.Types;
using Pirates.UI.Windows.ClanSelectRegionPopup;
using Records.Initialization;
using UnityEngine;
using Utilities;

namespace Pirates.UI.Windows
{
    public class CreateClanTabMediator : ClanContainerBaseMediator
    {
        #region Injection

        [Inject]
        LocalizationManager _localizationManager;
        [Inject]
        IWindowsManager _windowManager;
        [Inject]
        RequirementRecordMap _requirementRecordMap;
        [Inject]
        IInject _inject;
        [Inject]
        RegionRecordMap _regionRecordMap;
        [Inject]
        ActionManager _actionManager;
        [Inject]
        ClanManager _clanManager;
        [Inject]
        INotificationManager _notificationManager;
        [Inject]
        ISpriteManager _spriteManager;

        #endregion Injection
        #region static

        /// <summary>
        /// Localized clan type names filled in Initialize; _clanTypeIndex indexes into this list
        /// and the arrow handlers wrap around its Count.
        /// </summary>
        private List<string> _clanTypes = new List<string>();

        #endregion static

        public CreateClanTabView View;

        /// <summary>
        /// Index of the selected clan type; Show sets it from Data.ClanType, the arrow handlers
        /// change it, and it is sent with the create action.
        /// </summary>
        private int _clanTypeIndex;
        private GerbMediator _gerbMediator;
        /// <summary>
        /// Region sent with the create action; it starts at the first region record and is replaced
        /// by Data.RegionKey whenever that is set.
        /// </summary>
        private string _regionKey;

        public CreateClanTabMediator(CreateClanTabView view)
        {
            View = view;
        }

        #region override

        public override void Initialize()
        {
            base.Initialize();

            // Three type names are added, so the valid type indexes are 0, 1 and 2.
            _clanTypes.Add(_localizationManager.Get("clan_type_0"));
            _clanTypes.Add(_localizationManager.Get("clan_type_1"));
            _clanTypes.Add(_localizationManager.Get("clan_type_2"));


            View.CREATE += CreateClanHandler;
            View.GERB += EditGerbHandler;
            View.LEFT += LeftTypeHandler;
            View.RIGHT += RightTypeHandler;
            View.REGION += RegionHandler;

            // The flag preview gets its own mediator; its dependencies are injected before its
            // Initialize runs.
            _gerbMediator = new GerbMediator(View.GerbView);
            _inject.Inject(_gerbMediator);
            _gerbMediator.Initialize();

            // The first record of the region map is the default when the map has any records;
            // otherwise _regionKey keeps its previous value.
            if(_regionRecordMap.Collection != null && _regionRecordMap.Collection.Length > 0)
            {
                _regionKey = _regionRecordMap.Collection[0].name;
            }
        }

        public override void Show()
        {
            base.Show();

            var entity = new CreateClanTabEntity();


            entity.ClanNameTitle = localize("clan_name");
            // Data may be null or hold no name yet; the input then starts empty so that its
            // placeholder shows.
            if(Data != null && Data.ClanName != null)
            {
                entity.ClanName = Data.ClanName;
            }
            else
            {
                entity.ClanName = string.Empty;
            }
            entity.ClanNameDefault = localize(UIText.ClanNameText);
            entity.ClanMaxChars = localize("clan_name_help");

            entity.ClanGerbTitle = localize("clan_flag");
            entity.Edit = localize("clan_flag_choose");

            entity.ClanDescriptionTitle = localize("clan_descripion");
            if(Data != null && Data.ClanDescription != null)
            {
                entity.ClanDescription = Data.ClanDescription;
            }
            else
            {
                entity.ClanDescription = string.Empty;
            }
            entity.ClanDescriptionDefault = localize("clan_descripion_text");
            entity.ClanDescriptionWarning = localize("clan_descripion_text");

            // With no Data, the first type is selected.
            _clanTypeIndex = Data == null ? 0 : Data.ClanType;
            entity.TypeClanTitle = localize("clan_type");


            entity.RegionTitle = localize("clan_region_select");

            entity.CreateTitle = localize("clan_create");


            entity.CreateClanText = localize("create");

            var requirement = GetRequirement();
            // Concatenating with an empty string turns the numeric price into text, e.g. a value
            // of 500 becomes "500".
            entity.Price = string.Empty + requirement.value;

            entity.ResourceId = requirement.id;

            // Each time the tab is shown the region is reset to the first record, and a region
            // stored in Data then takes over.
            if(_regionRecordMap.Collection != null && _regionRecordMap.Collection.Length > 0)
            {
                _regionKey = _regionRecordMap.Collection[0].key;
            }

            if(Data != null && Data.RegionKey != null)
            {
                _regionKey = Data.RegionKey;
            }

            entity.RegionName = _localizationManager.Get(_regionRecordMap.GetNameByKey(_regionKey));
            entity.RegionIcon = _spriteManager.GetSprite(_regionRecordMap.GetIconByKey(_regionKey));

            View.SetContent(entity);

            // Called after SetContent so that the type label set here is the one left on screen;
            // it also writes the index back into Data.
            SetClanType(_clanTypeIndex);

            // A flag key saved in Data is restored; otherwise a fixed default key is shown.
            if(Data != null && Data.GerbKey != null)
            {
                _gerbMediator.SetGerb(Data.GerbKey);
            }
            else
            {
                _gerbMediator.SetGerb("0_0_0_6_1");
            }
        }

        public override void Dispose()
        {
            // Removes the HIDE subscription in case the tab is disposed while the region popup is
            // still open.
            _windowManager.HIDE -= HideWindowHandler;
        }

        #endregion override

        private RequirementItemRecord GetRequirement()
        {
            // Looks up the clan creation requirement and returns its first item entry, whose id
            // and value are the resource and amount to pay; returns null when no record matches.
            var record = _requirementRecordMap.Get(GameObjectType.Clan, GameActionType.Undefined, 0, 0, false);
            if(record != null)
            {
                return record.GetFirst(RequirementType.Item);
            }
            return null;
        }

        private void SetClanType(int index)
        {
            View.TypeClanText = _localizationManager.Get(_clanTypes[index]);
            Data.ClanType = index;
        }


        private string localize(string key)
        {
            return _localizationManager.Get(key);
        }

        #region handlers

        private void RegionHandler()
        {
            // The subscription lasts only while the region popup is open, because
            // HideWindowHandler removes itself when that popup closes.
            _windowManager.HIDE += HideWindowHandler;

            ClanSelectRegionForCreateData data = new ClanSelectRegionForCreateData();

            // The popup opens on the region that is currently chosen.
            data.RegionKey = _regionKey;
            _windowManager.Open(WindowId.CLAN_SELECT_REGION, data);
        }

        private void HideWindowHandler(WindowId id)
        {
            // HIDE fires for every window, so any other id is ignored and the subscription stays
            // in place.
            if(id != WindowId.CLAN_SELECT_REGION)
            {
                return;
            }
            _windowManager.HIDE -= HideWindowHandler;

            if(_regionRecordMap.Collection != null && _regionRecordMap.Collection.Length > 0)
            {
                // Uses the same rule as Show: the first record is the default, and a region found
                // in the refreshed Data overrides it.
                _regionKey = _regionRecordMap.Collection[0].key;
            }

            // Data is reloaded from the window data so that a region written there while the popup
            // was open is picked up.
            Data = WindowData as ClanCreateWindowData;

            if(Data != null && Data.RegionKey != null)
            {
                _regionKey = Data.RegionKey;
            }

            var regionName = _localizationManager.Get(_regionRecordMap.GetNameByKey(_regionKey));
            AsyncSprite icon = _spriteManager.GetSprite(_regionRecordMap.GetIconByKey(_regionKey));

            View.SetRegion(regionName,icon);
        }

        private void EditGerbHandler()
        {
            // The name and description typed so far are stored in Data, which Show reads back when
            // the tab is shown again.
            Data.ClanName = View.ClanName;
            Data.ClanDescription = View.Description;

            var data = new ClanCreateGerbWindowData();
            data.GerbKey = _gerbMediator.GetGerbKey();

            _windowManager.Open(true, WindowId.CLAN_EDIT_GERB, data);
        }

        private void CreateClanHandler(CreateClanEntity entity)
        {
            // Leading and trailing spaces are removed before the checks and are not sent, e.g. "
            // Kraken " becomes "Kraken".
            entity.Name = entity.Name.Trim();

            // A name equal to the localized placeholder text counts as no name.
            if(entity.Name.Length == 0 || entity.Name == localize(UIText.ClanNameText))
            {
                _notificationManager.NotifyError(localize(UIText.ErrorClanName));
                return;
            }

            if(entity.Name.Length < GameConstants.MinClanNameLength)
            {
                _notificationManager.NotifyError(localize("clan_name_help"));
                return;
            }

            RequirementItemRecord requirement = GetRequirement();

            ActionSpendData spendData = new ActionSpendData();
            spendData.ResourceCount = requirement.value;
            spendData.ResourceId = requirement.id;

            var description = View.Description;
            // A description that still equals the placeholder text is sent as empty.
            if(description == localize("clan_descripion_text"))
            {
                description = string.Empty;
            }

            var actionPrepare = new ActionSpendResource(spendData);
            var action = new ActionCreateClan(_gerbMediator.GetGerbKey(),
                                              _clanTypeIndex,
                                              entity.Name,
                                              _regionKey,
                                              description);

            // The spend action is passed first, followed by the create action built from the flag
            // key, type index, name, region and description.
            _actionManager.AddAction(actionPrepare, action);
        }

        void LeftTypeHandler()
        {
            // Wraps to the last type: with three types, moving left from 0 gives 2.
            _clanTypeIndex--;
            if(_clanTypeIndex < 0)
            {
                _clanTypeIndex = _clanTypes.Count - 1;
            }
            SetClanType(_clanTypeIndex);
        }

        void RightTypeHandler()
        {
            // Wraps to the first type: with three types, moving right from 2 gives 0.
            _clanTypeIndex++;
            if(_clanTypeIndex >= _clanTypes.Count)
            {
                _clanTypeIndex = 0;
            }
            SetClanType(_clanTypeIndex);
        }

        #endregion handlers
    }
}
