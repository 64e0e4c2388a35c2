/*
 * Shows the multi-item chest popup. It checks that data and view exist, casts Data to
 * ActivationGroupChestsData, and hands it to the view together with the injected localization,
 * sprite and item managers.
 */
using Pirates.Managers;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;
using Records;
using Utilities;
using Injection;
using UnityEngine;

namespace Pirates.UI.Mediators
{
    public class ActivationGroupChestsMediator : BaseWindowMediator<ActivationGroupChestsPopupView>
    {
        #region Injections

        [Inject]
        private LocalizationManager _localizationManager;
        [Inject]
        private ISpriteManager _spriteManager;
        [Inject]
        private ItemsMap _itemsMap;

        #endregion


        ActivationGroupChestsData data;

        public override void ShowStart()
        {
            if (Data == null || Target == null)
            {
                Debug.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "data or target is null");
                return;
            }
            data = Data as ActivationGroupChestsData;
            if (data == null)
                return;

            // The managers must be assigned before SetContent, which reads them at once and passes
            // them on to every item row it creates.
            Target.LocalizationManager = _localizationManager;
            Target.SpriteManager = _spriteManager;
            Target.ItemsMap = _itemsMap;
            Target.SetContent(data);
        }
    }
}
