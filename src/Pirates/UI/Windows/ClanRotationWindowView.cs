/*
 * Unity view for the clan rotation window: three toggles choose among the incoming, sent and
 * rotation panels, and turning one on raises SELECT_TAB with its tab id. The mediator reads the
 * panels through three properties and drives the toggles with SetTabId. It also sets the tab
 * labels, hides the tab strip with SetOnlyRotation, and updates the request count bubble.
 */
using Pirates.UI.Views;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Windows
{
    public class ClanRotationWindowView : BaseWindowView
    {
        [SerializeField]
        private Toggle _toggleInbox;
        [SerializeField]
        private Toggle _toggleSended;
        [SerializeField]
        private Toggle _toggleRotations;

        [SerializeField]
        private ClanRotationRequestTabView _inboxView;
        [SerializeField]
        private ClanRotationRequestTabView _sendedView;
        [SerializeField]
        private ClanRotationTabView _rotationsView;

        [SerializeField]
        private Text _inboxText;
        [SerializeField]
        private Text _sendedText;
        [SerializeField]
        private Text _rotationsText;

        [SerializeField]
        private GameObject _tabsObject;

        [SerializeField]
        private NotificationBubbleComponentView _rotationInboxNotificationBubble;

        private OneListener<ClanRotationTabId> _selectTabListener = new OneListener<ClanRotationTabId>();
        public event Action<ClanRotationTabId> SELECT_TAB
        {
            add { _selectTabListener.Add(value); }
            remove { _selectTabListener.Remove(value); }
        }

        /// <summary>
        /// Listeners go on onValueChanged, which Unity fires both when a toggle is clicked and when
        /// isOn is changed from code, so SetTabId also leads to SELECT_TAB.
        /// </summary>
        private void Awake()
        {
            if (_toggleInbox)
                _toggleInbox.onValueChanged.AddListener(InboxHandler);

            if (_toggleSended)
                _toggleSended.onValueChanged.AddListener(SendedHandler);

            if (_toggleRotations)
                _toggleRotations.onValueChanged.AddListener(RotationsHandler);
        }

        public ClanRotationRequestTabView InboxView
        {
            get { return _inboxView; }
        }

        public ClanRotationRequestTabView SendedView
        {
            get { return _sendedView; }
        }

        public ClanRotationTabView RotationsView
        {
            get { return _rotationsView; }
        }

        /// <summary>
        /// Returns true only when it switched a toggle from off to on, which makes the toggle
        /// handler raise SELECT_TAB. It returns false when the toggle is unassigned, already on, or
        /// when the id matches no case, which leaves the caller to switch tabs itself.
        /// </summary>
        public bool SetTabId(ClanRotationTabId id)
        {
            switch (id)
            {
                case ClanRotationTabId.INBOX:
                    if (_toggleInbox != null && !_toggleInbox.isOn)
                    {
                        _toggleInbox.isOn = true;
                        return true;
                    }
                    break;

                case ClanRotationTabId.SENDED:
                    if (_toggleSended != null && !_toggleSended.isOn)
                    {
                        _toggleSended.isOn = true;
                        return true;
                    }
                    break;

                case ClanRotationTabId.ROTATION:
                    if (_toggleRotations != null && !_toggleRotations.isOn)
                    {
                        _toggleRotations.isOn = true;
                        return true;
                    }
                    break;
            }

            return false;
        }

        /// <summary>
        /// Only the on transition is forwarded; a toggle turning off raises nothing, so only the
        /// newly chosen tab is reported.
        /// </summary>
        private void InboxHandler(bool value)
        {
            if (value)
                _selectTabListener.Invoke(ClanRotationTabId.INBOX);
        }

        private void SendedHandler(bool value)
        {
            if (value)
                _selectTabListener.Invoke(ClanRotationTabId.SENDED);
        }

        private void RotationsHandler(bool value)
        {
            if (value)
                _selectTabListener.Invoke(ClanRotationTabId.ROTATION);
        }

        /// <summary>
        /// The bubble is visible for any positive count and gets that count as its value: 3
        /// requests make it visible with value 3, and 0 hides it.
        /// </summary>
        public void UpdateRotationInboxBubble(int value)
        {
            _rotationInboxNotificationBubble.Visible = value > 0;
            _rotationInboxNotificationBubble.SetValue = value;
        }

        public void SetLocalizations(string inbox, string sended, string rotation)
        {
            if (_inboxText)
                _inboxText.text = inbox;

            if (_sendedText)
                _sendedText.text = sended;

            if (_rotationsText)
                _rotationsText.text = rotation;
        }

        /// <summary>
        /// True hides the whole tab strip, so the user can no longer switch tabs; false shows the
        /// strip again.
        /// </summary>
        public void SetOnlyRotation(bool value)
        {
            if (_tabsObject)
                _tabsObject.SetActive(!value);
        }
    }
}
