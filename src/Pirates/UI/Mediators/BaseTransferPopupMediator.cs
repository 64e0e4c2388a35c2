/*
 * Drives the base-transfer confirmation popup. On each show it builds a model whose text fills the
 * localized "arch_change" template with the localized archipelago name, and hands that model to
 * the view. Cancel overwrites the stored transfer info with this popup's Id and closes. Move
 * closes and opens the transfer-condition window for the same archipelago. Data must be a
 * BaseTransferPopupWindowData, because every use casts it directly.
 */
using Injection;
using Pirates.Managers;
using Pirates.UI.Models;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;

namespace Pirates.UI.Mediators
{
    public sealed class BaseTransferPopupMediator : LocalizedWindowMediator<BaseTransferPopupView>
    {
        [Inject]
        private StorageDataManager _storageDataManager;

        private BaseTransferPopupModel _model;

        public override void Mediate(object value)
        {
            base.Mediate(value);

            // Handlers are attached here and detached in UnMediate, so each mediate and unmediate
            // pair leaves the view without stray subscriptions.
            Target.BTN_CANCEL_CLICK += OnBtnCancelClicked;
            Target.BTN_MOVE_CLICK   += OnBtnMoveClicked;
        }

        public override void UnMediate()
        {
            base.UnMediate();

            Target.BTN_CANCEL_CLICK -= OnBtnCancelClicked;
            Target.BTN_MOVE_CLICK   -= OnBtnMoveClicked;
        }

        public override void ShowStart()
        {
            base.ShowStart();

            // The model is rebuilt on every show, so a reopened popup picks up the current Data
            // and localization.
            _model = GetModel();
            Target.Model = _model;
        }

        private BaseTransferPopupModel GetModel()
        {
            // ArchipelagoName is passed through the localizer as a key, and the result fills the
            // template's placeholder.
            return new BaseTransferPopupModel
            {
                ConfirmationText =
                    string.Format(_localizationManager.Get("arch_change"),
                        _localizationManager.Get(((BaseTransferPopupWindowData) Data).ArchipelagoName))
            };
        }

        private void OnBtnCancelClicked()
        {
            // Any existing entry under the key is removed before the Id is written, so the key
            // ends up holding only this popup's Id.
            if (_storageDataManager.Has(BaseTransferPopupWindowData.kTransferInfoKey))
            {
                _storageDataManager.Delete(BaseTransferPopupWindowData.kTransferInfoKey);
            }

            _storageDataManager.Set(BaseTransferPopupWindowData.kTransferInfoKey,
                ((BaseTransferPopupWindowData) Data).Id);
            Close();
        }

        private void OnBtnMoveClicked()
        {
            string archipelagoName = ((BaseTransferPopupWindowData) Data).ArchipelagoName;

            Close();
            _windowManager.Open(WindowId.MAP_TRANSFER_BASE_CONDITION, new MapTransferBaseConditionWindowData(archipelagoName));
        }
    }
}
