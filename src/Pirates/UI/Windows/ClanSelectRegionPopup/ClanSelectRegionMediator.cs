/*
 * Runs the region picker window. ShowStart turns each region record into a key, localized name and
 * sprite, then hands the list to the view with the index of the current region key. When the view
 * reports a selection, the key is written into the clan-creation window data if the picker was
 * opened with creation data, passed to the caller's SelectListener and the window closes. Mediate
 * and UnMediate add and remove the view's SELECT subscription.
 */
using System.Collections.Generic;
using Injection;
using Pirates.Managers;
using Records.Initialization;
using UnityEngine;

namespace Pirates.UI.Windows.ClanSelectRegionPopup
{
    public class ClanSelectRegionMediator : BaseWindowMediator<ClanSelectRegionView>
    {
        [Inject] private LocalizationManager _localizationManager = null;
        [Inject] private RegionRecordMap _regionMap = null;
        [Inject] private global::Utilities.ISpriteManager _spriteManager = null;
        private string _regionKey;
        private string _gerbKey;

        public override void Mediate(object value)
        {
            Target.SELECT += SelectHandler;
            base.Mediate(value);
        }

        public override void UnMediate()
        {
            Target.SELECT -= SelectHandler;
            base.UnMediate();
        }

        private void SelectHandler(string key)
        {
            // Only creation-flavoured data writes the key back into the CLAN_CREATE window data.
            // If that data is missing, the step is logged and the callback and close still run.
            if(Data is ClanSelectRegionForCreateData)
            {
                var windowData = (ClanCreateWindowData)_windowManager.GetWindowData(WindowId.CLAN_CREATE);
                if(windowData != null)
                {
                    windowData.RegionKey = key;
                }
                else
                {
                    Debug.Log("[ClanCreateGerbWindowMediator][SaveHandler] Not found need Window data");
                }
            }
            // The as cast gives null for other data types, which skips the callback.
            var tmpData = Data as ClanSelectRegionWindowData;
            _regionKey = key;
            if(tmpData != null && tmpData.SelectListener != null) tmpData.SelectListener(_regionKey);
            // The window closes after any selection, whatever the data type.
            Close(false);
        }

        public override void ShowStart()
        {
            base.ShowStart();
            // The keys are loaded only from creation data. With other data, _regionKey keeps its
            // previous value, which starts as null.
            var tmpForCreateData = Data as ClanSelectRegionForCreateData;
            if(tmpForCreateData != null)
            {
                _regionKey = tmpForCreateData.RegionKey;
                _gerbKey = tmpForCreateData.GerbKey;
            }
            var list = new List<SelectRegionLocalization>();
            // A null record collection leaves the list empty.
            if(_regionMap.Collection != null)
            {
                for (int i = 0; i < _regionMap.Collection.Length; i++)
                {
                    var rec = _regionMap.Collection[i];
                    list.Add(new SelectRegionLocalization(rec.key, _localizationManager.Get(rec.name), _spriteManager.GetSprite(rec.icon)));
                }
            }
            Target.TitleLabel = _localizationManager.Get("clan_region_up");
            // The view highlights the region at the index that the region map reports for the
            // current key.
            Target.SetContent(list, _localizationManager.Get("clan_flag_choose"), _regionMap.GetIndexOfKey(_regionKey));
        }
    }
}
