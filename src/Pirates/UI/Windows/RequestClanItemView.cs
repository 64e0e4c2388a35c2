/*
 * One row of a clan request list: SetContent shows a request's clan data and decides which of the
 * revoke, accept and reject buttons appear, and each button click raises an event that carries the
 * clan id stored from that request. Subscribing to an event first clears its earlier handlers, so
 * only the last handler added is kept, and a recycled row can be subscribed again without its
 * calls stacking up.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Text = UnityEngine.UI.Text;

namespace Pirates.UI.Windows
{
    public class RequestClanItemView: MonoBehaviour
    {
        #region public
        public event Action<int> INFO
        {
            add
            {
                // Clearing before adding matters because RequestClanView subscribes again every
                // time it reuses this row.
                _infoListener.RemoveAll(); _infoListener.Add(value);
            }
            remove { _infoListener.Remove(value); }
        }
        public event Action<int> REVOKE
        {
            add
            {
                _revokeListener.RemoveAll(); _revokeListener.Add(value);

            }
            remove { _revokeListener.Remove(value); }
        }
        public event Action<int> ACCEPT
        {
            add
            {
                _acceptListener.RemoveAll(); _acceptListener.Add(value);
            }
            remove { _acceptListener.Remove(value); }
        }
        public event Action<int> REJECT
        {
            add
            {
                _rejectListener.RemoveAll(); _rejectListener.Add(value);
            }
            remove { _rejectListener.Remove(value); }
        }

        #endregion public

        #region inspector

        [SerializeField]
        GerbView _gerbView;

        [SerializeField]
        Text _nameText;
        [SerializeField]
        Button _infoButton;
        [SerializeField]
        Button _placeholderButton;

        [SerializeField]
        Text _powerText;
        [SerializeField]
        Text _regionText;
        [SerializeField]
        Image _regionImage;
        [SerializeField]
        Text _memberText;
        [SerializeField]
        Text _timeLeftText;

        [SerializeField]
        Text _revokeText;
        [SerializeField]
        Button _revokeButton;
        [SerializeField]
        GameObject _revokeButtonContainer;

        [SerializeField]
        Text _acceptText;
        [SerializeField]
        Button _acceptButton;
        [SerializeField]
        GameObject _acceptButtonContainer;

        [SerializeField]
        Text _rejectText;
        [SerializeField]
        Button _rejectButton;
        [SerializeField]
        GameObject _rejectButtonContainer;

        #endregion
        #region mecanics

        private void Awake()
        {
            if(_infoButton) {_infoButton.onClick.AddListener(InfoHandler);}
            // The placeholder button also opens info, so clicking either button raises INFO.
            if(_placeholderButton) {_placeholderButton.onClick.AddListener(InfoHandler);}
            if(_revokeButton) { _revokeButton.onClick.AddListener(RevokeHandler); }
            if(_rejectButton) { _rejectButton.onClick.AddListener(RejectHandler); }
            if(_acceptButton) { _acceptButton.onClick.AddListener(AcceptHandler); }
        }

        public void SetContent(RequestItemEntity entity)
        {
            // The id is kept for the click handlers and is 0 until SetContent runs.
            _clanId = entity.ClanId;
            if(_gerbView){_gerbView.SetContent(entity.Gerb);}

            if(_nameText) {_nameText.text = entity.Name;}
            if(_powerText) { _powerText.text = entity.Power; }
            if(_regionText) { _regionText.text = entity.Region; }
            if(_memberText) { _memberText.text = entity.Member; }
            if(_timeLeftText) { _timeLeftText.text = entity.Time; }

            if(_regionImage) { _regionImage.SetSprite(entity.RegionIcon); }

            if(_revokeText) { _revokeText.text = entity.Revoke; }
            if(_rejectText) { _rejectText.text = entity.Reject; }
            if(_acceptText) { _acceptText.text = entity.Accept; }

            // Each action button is shown or hidden through its container, according to the flags
            // in the request.
            if(_revokeButtonContainer) { _revokeButtonContainer.SetActive(entity.RevokeEnable); }
            if(_rejectButtonContainer) { _rejectButtonContainer.SetActive(entity.RejectEnable); }
            if(_acceptButtonContainer) { _acceptButtonContainer.SetActive(entity.AcceptEnable); }
        }

        void AcceptHandler()
        {
            // Sends the clan id from the last SetContent call.
            _acceptListener.Invoke(_clanId);
        }

        void RejectHandler()
        {
            _rejectListener.Invoke(_clanId);
        }

        void RevokeHandler()
        {
            _revokeListener.Invoke(_clanId);
        }

        void InfoHandler()
        {
            _infoListener.Invoke(_clanId);
        }

        #endregion mecanics

        #region static
        /// <summary>
        /// Clan id of the request currently shown; every event passes it.
        /// </summary>
        private int _clanId;

        OneListener<int> _infoListener = new OneListener<int>();
        OneListener<int> _revokeListener = new OneListener<int>();
        OneListener<int> _acceptListener = new OneListener<int>();
        OneListener<int> _rejectListener = new OneListener<int>();


        #endregion static
    }
}
