/*
 * Shows the transfer confirmation. Applying a model copies its ConfirmationText into the label.
 * The cancel and move buttons relay clicks through the BTN_CANCEL_CLICK and BTN_MOVE_CLICK events.
 * Button listeners are added when the object is enabled and removed when it is disabled.
 */
using System.Collections.Generic;
using Pirates.UI.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public sealed class BaseTransferPopupView : LocalizedWindowViewWithModel<BaseTransferPopupModel>
    {
        [SerializeField]
        private Text             _txtConfirmation;
        [SerializeField]
        private ButtonBehaviour  _btnCancel;
        [SerializeField]
        private ButtonBehaviour  _btnMove;

        private OneListener _onBtnCancelClickListener = new OneListener();
        private OneListener _onBtnMoveClickListener   = new OneListener();

        public event System.Action BTN_CANCEL_CLICK
        {
            add { _onBtnCancelClickListener.Add(value); }
            remove { _onBtnCancelClickListener.Remove(value); }
        }

        public event System.Action BTN_MOVE_CLICK
        {
            add { _onBtnMoveClickListener.Add(value); }
            remove { _onBtnMoveClickListener.Remove(value); }
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            _btnCancel.onClick.AddListener(_onBtnCancelClickListener.Invoke);
            _btnMove  .onClick.AddListener(_onBtnMoveClickListener  .Invoke);
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            // RemoveAllListeners clears only listeners added from code, so the next OnEnable
            // re-adds exactly one per button instead of stacking duplicates.
            _btnCancel.onClick.RemoveAllListeners();
            _btnMove  .onClick.RemoveAllListeners();
        }

        public override IEnumerable<ALocalizedField> LocalizedFields
        {
            // The true argument includes inactive children, so fields that are hidden at the
            // moment are still localized.
            get { return GetComponentsInChildren<ALocalizedField>(true); }
        }

        protected override void OnApplyModel(BaseTransferPopupModel model)
        {
            base.OnApplyModel(model);
            // A null model leaves the previous confirmation text in place.
            if (model == null)
            {
                return;
            }

            _txtConfirmation.text = model.ConfirmationText;
        }

        /// <summary>
        /// Changes made after apply are not shown, because the label is only written in
        /// OnApplyModel.
        /// </summary>
        protected override void OnModelChanged(BaseTransferPopupModel model)
        {
        }
    }
}
