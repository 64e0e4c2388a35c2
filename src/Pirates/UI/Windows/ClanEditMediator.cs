/*
 * Runs the clan edit window. ShowStart reads ClanEditWindowData and the clan from ClanManager,
 * builds a ClanEditEntity of localized texts and hands it to the view. The view's buttons cycle
 * the clan type, open the region, flag and name windows, and save; the chosen type, region and
 * description are written back into the same ClanEditWindowData. Saving compares that data with
 * the stored clan, sends one update request only when something differs, then closes. Name and
 * flag changes arrive through profile events subscribed between ShowStart and HideStart.
 */
using Managers;
using Pirates.Managers;
using Pirates.Records;
using System.Collections.Generic;
using Injection;
using Net;
using Records.Initialization;
using Utilities;
using UnityEngine;

namespace Pirates.UI.Windows
{
    /// <summary>
    /// Text bag for ClanEditView.SetContent, where each field feeds one label or image. TypeClan is
    /// not filled by the mediator, because SetClanType sets the type label right after SetContent.
    /// </summary>
    public class ClanEditEntity
    {
        // описания верхних подзоловков
        public string ClanNameTitle;
        public string ClanName;
        public string ClanGerbTitle;
        public string Change;
        public string Edit;

        // описание в середине
        public string ClanDescriptionTitle;
        public string ClanDescriptionDefault;
        public string ClanDescription;

        // тип клана
        public string TypeClanTitle;
        public string TypeClan;

        // Регион
        public string RegionTitle;
        public AsyncSprite RegionIcon;
        public string RegionName;
        
        // сохраняем
        public string Save;
    }

    public class ClanEditMediator : BaseWindowMediator<ClanEditView>
    {
        [Inject]
        private LocalizationManager _localizationManager;

        [Inject]
        private IWindowsManager _windowManager;

        [Inject]
        private RequirementRecordMap _requirementRecordMap;

        [Inject]
        private IInject _inject;

        [Inject]
        private global::Records.Initialization.RegionRecordMap _regionRecordMap;

        [Inject]
        private ActionManager _actionManager;

        [Inject]
        private ClanManager _clanManager;
        
        [Inject]
        private PlayerProfile _playerProfile;

        [Inject]
        private ServerRequest _serverRequest;
        
        [Inject]
        private ISpriteManager _spriteManager;

        [Inject]
        private GerbManager _gerbManager;

        /// <summary>
        /// Position in _clanTypes of the type being shown; the left and right handlers keep it
        /// between 0 and Count-1.
        /// </summary>
        private int _clanTypeIndex;

        /// <summary>
        /// Localization keys of the selectable clan types; the list index is the clan type number
        /// saved to the server.
        /// </summary>
        private List<string> _clanTypes = new List<string>();
        private string _regionKey;
        private ClanEditWindowData _clanData;

        public ClanEditMediator() : base()
        {
        }

        public override void Mediate(object value)
        {
            // Three keys make the cycle 0, 1, 2.
            _clanTypes.Add("clan_type_0");
            _clanTypes.Add("clan_type_1");
            _clanTypes.Add("clan_type_2");
            
            Target.CHANGE_NAME += ChangeNameButtonHandler;

            Target.SAVE += SaveHandler;

            Target.GERB += EditGerbHandler; 

            Target.LEFT += LeftTypeHandler;
            Target.RIGHT += RightTypeHandler;

            Target.REGION += RegionHandler;

            // The default region is the first record until ShowStart replaces it with the data's
            // region key.
            _regionKey = _regionRecordMap.Collection[0].name;
            base.Mediate(value);
        }

        public override void UnMediate()
        {
            Target.CHANGE_NAME -= ChangeNameButtonHandler;

            Target.SAVE -= SaveHandler;
            
            Target.GERB -= EditGerbHandler; 
            
            Target.LEFT-=LeftTypeHandler;
            Target.RIGHT -= RightTypeHandler;
            
            Target.REGION -= RegionHandler;
            base.UnMediate();
        }

        public ClanEditWindowData ClanData
        {
            get { return _clanData; }
            set { _clanData = value; }
        }

        public override void ShowStart()
        {
            base.ShowStart();

            // These are unsubscribed in HideStart and are subscribed before the checks below, so
            // the pair holds even when ShowStart returns early.
            _playerProfile.PlayerInfo.CLAN_NAME += ClanNameHandler;
            _playerProfile.PlayerInfo.CLAN_ICON += ClanIconHandler;

            Target.TitleLabel = Localize("clan_edit");
            var entity = new ClanEditEntity();
            ClanData = Data as ClanEditWindowData;

            // Without ClanEditWindowData or a known clan, the view is left without content.
            if (ClanData == null)
            {
                Common.Utilities.Logger.Log("[ClanEditMediator] data  == null");
                return;
            }

            var clan = _clanManager.GetClan(ClanData.ClanId);
            if (clan == null)
            {
                Common.Utilities.Logger.Log("[ClanEditMediator] Didn't find clan summary");
                return;
            }

            entity.Change = Localize("change");

            entity.ClanNameTitle = Localize("clan_name");
            entity.ClanName = clan.name;

            entity.ClanGerbTitle = Localize("clan_flag");
            entity.Edit = Localize("clan_flag_choose");

            // description
            entity.ClanDescriptionTitle = Localize("clan_descripion");
            if (Data != null)
            {
                entity.ClanDescription = ClanData.Description;
            }
            // The same localized text is used for the title and the placeholder; SaveHandler saves
            // a description equal to this text as empty.
            entity.ClanDescriptionDefault = Localize("clan_descripion");

            // Type
            _clanTypeIndex = ClanData.ClanType;
            entity.TypeClanTitle = Localize("clan_type");

            // Region
            _regionKey = ClanData.RegionKey;

            entity.RegionTitle = Localize("clan_region_select");
            entity.RegionName = _localizationManager.Get(_regionRecordMap.GetNameByKey(_regionKey));
            entity.RegionIcon = _spriteManager.GetSprite(_regionRecordMap.GetIconByKey(_regionKey));

            entity.Save = Localize("save");

            Target.SetContent(entity);
            // ClanType must be 0 to 2, since it indexes _clanTypes; this also writes it back into
            // ClanData unchanged.
            SetClanType(_clanTypeIndex);

            // The flag comes from the player's profile icon, not from the clan record.
            Target.Gerb = _gerbManager.GetGerb(_playerProfile.PlayerInfo.ClanIcon);
        }

        public override void HideStart()
        {
            base.HideStart();
            _playerProfile.PlayerInfo.CLAN_NAME -= ClanNameHandler;
            _playerProfile.PlayerInfo.CLAN_ICON -= ClanIconHandler;
        }

        /// <summary>
        /// Writing the index into ClanData is what SaveHandler later compares with the stored clan
        /// type.
        /// </summary>
        private void SetClanType(int index)
        {
            Target.TypeClanText = _localizationManager.Get(_clanTypes[index]);
            ClanData.ClanType = index;
        }

        private string Localize(string key)
        {
            return _localizationManager.Get(key);
        }

        /// <summary>
        /// Hands the current key to the region window; the choice comes back through
        /// SelectRegionHandler.
        /// </summary>
        private void RegionHandler()
        {
            var data = new ClanSelectRegionWindowData();
            data.SelectListener = SelectRegionHandler;
            data.RegionKey = _regionKey;

            _windowManager.Open(WindowId.CLAN_SELECT_REGION, data);
        }

        /// <summary>
        /// Updates the label, the icon and ClanData together, so a later save sends the new region.
        /// </summary>
        private void SelectRegionHandler(string regionkey)
        {
            _regionKey = regionkey;
            Target.RegionText = _localizationManager.Get(_regionRecordMap.GetNameByKey(_regionKey));
            Target.RegionIcon = _spriteManager.GetSprite(_regionRecordMap.GetIconByKey(_regionKey));
            ClanData.RegionKey = _regionKey;
            
        }

        private void EditGerbHandler()
        {
            var data = new ClanEditGerbWindowData();
            data.GerbKey = _playerProfile.PlayerInfo.ClanIcon;
            // The typed description is stored in ClanData before the flag window opens, since
            // ShowStart fills the input from ClanData.Description.
            ClanData.Description = Target.Description;
            _windowManager.Open(true, WindowId.CLAN_EDIT_GERB, data);
        }


        /// <summary>
        /// Returns without closing if the clan is no longer found; otherwise it always closes, with
        /// or without a request. Example: stored type 1 and chosen type 2, with the same
        /// description and region. The type differs, so clanUpdate is sent with all three values.
        /// </summary>
        private void SaveHandler()
        {
            var clan = _clanManager.GetClan(ClanData.ClanId);
            if (clan == null)
            {
                return;
            }
            ClanData.Description = Target.Description.Trim();
            // A description equal to the localized title text is treated as no description.
            if (ClanData.Description == Localize("clan_descripion"))
            {
                ClanData.Description = string.Empty;
            }
            if (clan.description != ClanData.Description || (int)clan.type != ClanData.ClanType ||clan.region!=ClanData.RegionKey)
            {
                _serverRequest.clanUpdate(ClanData.Description, ClanData.ClanType, ClanData.RegionKey);
            }
            
            Close(false);
        }

        /// <summary>
        /// Steps backward and wraps: from 0 the index becomes Count-1, which is 2 with three types.
        /// </summary>
        private void LeftTypeHandler()
        {
            _clanTypeIndex--;
            if (_clanTypeIndex < 0)
            {
                _clanTypeIndex = _clanTypes.Count - 1;
            }
            SetClanType(_clanTypeIndex);
        }

        /// <summary>
        /// Steps forward and wraps: from 2 the index reaches 3, equal to Count, and becomes 0.
        /// </summary>
        private void RightTypeHandler()
        {
            _clanTypeIndex++;
            if (_clanTypeIndex >= _clanTypes.Count)
            {
                _clanTypeIndex = 0;
            }
            SetClanType(_clanTypeIndex);
        }

        private void ChangeNameButtonHandler()
        {
            // Opens the name window with no data; the label here changes only when the profile
            // raises CLAN_NAME.
            _windowManager.Open(WindowId.CLAN_CHANGE_NAME, null);
        }

        private void ClanNameHandler(string name)
        {
            Target.ClanName = name;
        }

        private void ClanIconHandler(string icon)
        {
            Target.Gerb = _gerbManager.GetGerb(icon);
        }
    }
}
