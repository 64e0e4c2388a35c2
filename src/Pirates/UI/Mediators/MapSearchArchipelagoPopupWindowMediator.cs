/*
 * Runs the popup where the player types an archipelago (server) number to jump to on the map. Each
 * edit switches the view between error and normal states. Apply checks the value again, shows a
 * specific error text for empty or out-of-range input, and otherwise navigates the map and closes.
 */
using System.Globalization;
using Injection;
using Map;
using UnityEngine;
using Pirates.Managers;
using Pirates.UI.Views;

namespace Pirates.UI.Mediators
{
    public class MapSearchArchipelagoPopupWindowMediator : BaseWindowMediator<MapSearchArchipelagoPopupWindowView>
    {
        [Inject]
        private MapManager _mapManager;
        
        [Inject]
        private LocalizationManager _localization;

        public MapSearchArchipelagoPopupWindowMediator()
        {
            
        }

        public override void Mediate(object value)
        {
            base.Mediate(value);
            Target.APPLY += TargetOnApply;
            Target.CANCEL += TargetOnCancel;
            Target.INPUT_CHANGE += TargetOnInputChange;
        }

        public override void UnMediate()
        {
            base.UnMediate();
            Target.APPLY -= TargetOnApply;
            Target.CANCEL -= TargetOnCancel;
            Target.INPUT_CHANGE -= TargetOnInputChange;
        }  

        public override void ShowStart()
        {
            base.ShowStart();

            Target.TitleLabel = _localization.Get(UIText.ARCH_SEARCH_UP);
            Target.ApplyText = _localization.Get(UIText.Move);
            Target.CancelText = _localization.Get(UIText.Cancel);
            
            // Concatenation with a string on the left appends the chars as text; for example, with
            // MaxServerId 40 the result is the localized text, then " 40)".
            Target.SetDescription(_localization.Get(UIText.ARCH_SEARCH) + ' ' + _mapManager.MaxServerId + ')');
        }

        private void TargetOnCancel()
        {
            Close(false);
        }

        /// <summary>
        /// The valid range is 1 to MaxServerId inclusive. Valid input only resets the state and the
        /// default description when the view is in the error state, so an error text left by Apply
        /// is replaced only then.
        /// </summary>
        private void TargetOnInputChange(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                Target.SetError();
            }
            else
            {
                // Text that does not parse gives 0, which falls into the out-of-range branch
                // below.
                int serverId = Parse(value);
                if (serverId > _mapManager.MaxServerId || serverId <= 0)
                {
                    Target.SetError();
                }
                else
                {
                    if (!Target.IsErrorState)
                    {
                        return;
                    }
                    Target.SetNormal();
                    Target.SetDescription(_localization.Get(UIText.ARCH_SEARCH) + ' ' + _mapManager.MaxServerId + ')');
                }
            }
        }

        /// <summary>
        /// Apply shows ERR_ARCH_SEARCH_1 for empty input and ERR_ARCH_SEARCH_2 for a number outside
        /// 1 to MaxServerId. Only a valid id navigates the map and closes the popup.
        /// </summary>
        private void TargetOnApply(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                Target.SetError();
                Target.SetDescription(_localization.Get(UIText.ERR_ARCH_SEARCH_1));
            }
            else
            {
                int serverId = Parse(value);
                if (serverId > _mapManager.MaxServerId || serverId <= 0)
                {
                    Target.SetError();
                    Target.SetDescription(_localization.Get(UIText.ERR_ARCH_SEARCH_2));
                }
                else
                {
                    _mapManager.NavigateTo(serverId, false);
                    this.Close(false);
                }
            }
        }

        /// <summary>
        /// Parses with NumberStyles.Any and the invariant culture, so "1,000" gives 1000. When
        /// TryParse fails, result is 0, which both callers reject.
        /// </summary>
        private int Parse(string text)
        {
            int result;    
            int.TryParse(
                s: text,
                style: NumberStyles.Any,
                provider: CultureInfo.InvariantCulture,
                result: out result
            );
            return result;
        }
    }
}
