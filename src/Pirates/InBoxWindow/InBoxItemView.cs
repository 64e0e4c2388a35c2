/*
 * Renders one inbox entry from a player. The base class stores the message Id, then SetData copies
 * level, name, clan, send time, short text and clan emblem into the serialized widgets and hides
 * both info panels. Four buttons are wired in OnEnable and unwired in OnDisable. Each click
 * handler passes that Id to its listener: three of those live in the base class and the reject one
 * lives here.
 */
#region

using System;
using Common.Utilities;
using Pirates.Managers;
using Pirates.UI.Views;
using UnityEngine;
using UnityEngine.UI;
using Logger = Common.Utilities.Logger;

#endregion

namespace Pirates.InBoxWindow
{
    public class InBoxItemView : InBoxMessageBaseView, IInBoxItemView
    {
        #region Variables Inspector

        [SerializeField] private Text _playerLevel;
        [SerializeField] private Text _playerName;
        [SerializeField] private Button _clanButton;
        [SerializeField] private Image _clanImage;
        [SerializeField] private Text _clanName;
        [SerializeField] private Text _timeSendLabel;
        [SerializeField] private Text _shortMessage;
        [SerializeField] private Button _acceptButton;
        [SerializeField] private Button _rejectButton;
        [SerializeField] private Button _readButton;
        [SerializeField] private BubbleComponent _bubbleComponent;
        [SerializeField] private GameObject _playerInfoContainer;
        [SerializeField] private GameObject _clanInfoContainer;

        #endregion


        #region Variables

        /// <summary>
        /// Plain multicast delegate behind OnRejectClick, unlike the listener objects the base
        /// class uses for info, read and apply. ReleaseEvents sets it to null, which drops every
        /// subscriber at once.
        /// </summary>
        private Action<long> _onRejectClick;

        #endregion

        #region Unity

        public event Action<long> OnRejectClick
        {
            add { _onRejectClick += value; }
            remove { _onRejectClick -= value; }
        }

        /// <summary>
        /// Unity runs this on every activation, and OnDisable removes each listener again. Without
        /// that pairing, a Hide/Show cycle would add a second copy of a handler and fire it twice
        /// per click. The implicit bool test skips buttons that are unassigned or destroyed.
        /// </summary>
        private void OnEnable()
        {
            if (_clanButton)
            {
                _clanButton.onClick.AddListener(OnInfoButtonClick);
            }

            if (_acceptButton)
            {
                _acceptButton.onClick.AddListener(OnAcceptButtonClick);
            }

            if (_rejectButton)
            {
                _rejectButton.onClick.AddListener(OnRejectButtonClick);
            }

            if (_readButton)
            {
                _readButton.onClick.AddListener(OnReadButtonClick);
            }
        }

        private void OnDisable()
        {
            // A failure while unhooking is logged rather than thrown out of Unity's disable
            // callback.
            try
            {
                if (_clanButton)
                {
                    _clanButton.onClick.RemoveListener(OnInfoButtonClick);
                }

                if (_acceptButton)
                {
                    _acceptButton.onClick.RemoveListener(OnAcceptButtonClick);
                }

                if (_rejectButton)
                {
                    _rejectButton.onClick.RemoveListener(OnRejectButtonClick);
                }

                if (_readButton)
                {
                    _readButton.onClick.RemoveListener(OnReadButtonClick);
                }
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }
        }

        #endregion

        #region Properties

        public BubbleComponent BubbleComponent
        {
            get { return  _bubbleComponent; }
        }

        /// <summary>
        /// Each text setter below skips an unassigned widget and logs any exception. The getters
        /// have no such guard and read the widget directly.
        /// </summary>
        public string PlayerLevel
        {
            get { return _playerLevel.text; }
            set
            {
                try
                {
                    if (_playerLevel)
                    {
                        _playerLevel.text = value;
                    }
                }
                catch (Exception e)
                {
                    Logger.LogException(e);
                }
            }
        }

        public string PlayerName
        {
            get { return _playerName.text; }
            set
            {
                try
                {
                    if (_playerName)
                    {
                        _playerName.text = value;
                    }
                }
                catch (Exception e)
                {
                    Logger.LogException(e);
                }
            }
        }

        public Sprite ClanImage
        {
            get { return _clanImage.sprite; }
            set
            {
                try
                {
                    // A null sprite turns the emblem object off, so a sender without a clan image
                    // leaves no empty image on screen. A later non-null sprite turns it back on.
                    if (_clanImage != null)
                    {
                        _clanImage.gameObject.SetActive(value != null);
                        _clanImage.sprite = value;
                    }
                }
                catch (Exception e)
                {
                    Logger.LogException(e);
                }
            }
        }

        public string ClanName
        {
            get { return _clanName.text; }
            set
            {
                try
                {
                    if (_clanName)
                    {
                        _clanName.text = value;
                    }
                }
                catch (Exception e)
                {
                    Logger.LogException(e);
                }
            }
        }

        public string TimeSendLabel
        {
            get { return _timeSendLabel.text; }
            set
            {
                try
                {
                    if (_timeSendLabel)
                    {
                        _timeSendLabel.text = value;
                    }
                }
                catch (Exception e)
                {
                    Logger.LogException(e);
                }
            }
        }

        public string ShortMessage
        {
            get { return _shortMessage.text; }
            set
            {
                try
                {
                    if (_shortMessage)
                    {
                        _shortMessage.text = value;
                    }
                }
                catch (Exception e)
                {
                    Logger.LogException(e);
                }
            }
        }

        /// <summary>
        /// The getter only reports whether the container reference is assigned, not whether the
        /// object is active. The setter switches the object on or off.
        /// </summary>
        public bool PlayerInfoContainer
        {
            get { return _playerInfoContainer; }
            set
            {
                if (_playerInfoContainer)
                {
                    _playerInfoContainer.SetActive(value);
                }
            }
        }

        public bool ClanInfoContainer
        {
            get { return _clanInfoContainer; }
            set
            {
                if (_clanInfoContainer)
                {
                    _clanInfoContainer.SetActive(value);
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// This is an overload for Message beside the base SetData(MessageBase), and it calls the
        /// base first so Id is set before any button uses it. That call sits outside the try, so a
        /// null message throws to the caller. A failure inside the try is logged and keeps the
        /// fields already set. Example: a message with a null ClanImage hides the emblem, and both
        /// info panels end hidden whatever was shown before.
        /// </summary>
        public void SetData(Message message)
        {
            base.SetData(message);

            try
            {
                PlayerLevel = message.Level.ToString();
                PlayerName = message.Name;
                ClanName = message.ClanName;
                TimeSendLabel = message.SendDate;
                ShortMessage = message.Content;
                ClanImage = message.ClanImage;

                PlayerInfoContainer = false;
                ClanInfoContainer = false;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }
        }

        #endregion

        #region Events Click

        /// <summary>
        /// The null test matters after ReleaseEvents: the listener object is gone by then, so a
        /// click does nothing instead of throwing.
        /// </summary>
        private void OnInfoButtonClick()
        {
            if (_onInfoListener != null)
            {
                _onInfoListener.Invoke(Id);
            }
        }

        private void OnReadButtonClick()
        {
            if (_onReadListener != null)
            {
                _onReadListener.Invoke(Id);
            }
        }

        private void OnAcceptButtonClick()
        {
            if (_onApplyListener != null)
            {
                _onApplyListener.Invoke(Id);
            }
        }

        /// <summary>
        /// Calls every subscriber with this entry's Id. With no subscribers the field is null and
        /// the click is ignored.
        /// </summary>
        private void OnRejectButtonClick()
        {
            if (_onRejectClick != null)
            {
                _onRejectClick(Id);
            }
        }

        /// <summary>
        /// Destroy runs this, so the reject subscribers are dropped together with the base class
        /// listeners.
        /// </summary>
        protected override void ReleaseEvents()
        {
            base.ReleaseEvents();
            _onRejectClick = null;
        }

        #endregion
    }
}
