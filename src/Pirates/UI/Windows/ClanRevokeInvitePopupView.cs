/*
 * Unity view for the revoke-request popup: it shows a title, a Gerb through GerbView, the clan
 * name and two buttons, and turns button clicks into CONFIRM and CANCEL events for its mediator.
 * Awake routes each button's onClick to the matching listener, and SetContent copies an entity's
 * texts and Gerb onto whichever fields are assigned.
 */
using Pirates.UI.Views;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Pirates.UI.Windows
{
    public class ClanRevokeInvitePopupView : BaseWindowView
    {
        [SerializeField]
        private Text _titleText;
        [SerializeField]
        private GerbView _gerbView;
        [SerializeField]
        private Text _clanNameText;
        [SerializeField]
        private Text _cancelText;
        [SerializeField]
        private Button _cancelButton;
        [SerializeField]
        private Text _confirmText;
        [SerializeField]
        private Button _confirmButton;

        private OneListener _confirmListener = new OneListener();
        /// <summary>
        /// Handlers are stored in a OneListener, and Awake gives the button that listener's Invoke,
        /// so handlers added after Awake still run on click.
        /// </summary>
        public event Action CONFIRM
        {
            add { _confirmListener.Add(value); }
            remove { _confirmListener.Remove(value); }
        }

        private OneListener _cancelListener = new OneListener();
        public event Action CANCEL
        {
            add { _cancelListener.Add(value); }
            remove { _cancelListener.Remove(value); }
        }

        private void Awake()
        {
            if (_cancelButton)
                _cancelButton.onClick.AddListener(_cancelListener.Invoke);

            if (_confirmButton)
                _confirmButton.onClick.AddListener(_confirmListener.Invoke);
        }

        public void SetContent(ClanRevokeInviteEntity entity)
        {
            // Each field uses Unity's object truth test, so an unassigned or destroyed reference
            // is skipped instead of throwing.
            if (_titleText)
                _titleText.text = entity.TitleConfirm;

            if (_gerbView)
                _gerbView.SetContent(entity.Gerb);

            if (_clanNameText)
                _clanNameText.text = entity.ClanName;

            if (_cancelText)
                _cancelText.text = entity.Cancel;

            if (_confirmText)
                _confirmText.text = entity.Confirm;
        }
    }
}
