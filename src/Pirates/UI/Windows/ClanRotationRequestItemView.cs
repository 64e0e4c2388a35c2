/*
 * Unity view for one join request row. SetContent stores the user id, fills the icon and texts,
 * activates or deactivates the accept, reject and revoke buttons from the entity's flags, and
 * switches the revoke shader by RevokeGrayscale. Awake wires each button to a private handler that
 * raises INFO, ACCEPT, REJECT or REVOKE with the stored id, so one subscriber can serve every row
 * and tell the rows apart by id.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Windows
{
    public class ClanRotationRequestItemView : MonoBehaviour
    {
        [SerializeField]
        private ImageOverride _iconImage;
        [SerializeField]
        private Button _iconButton;
        [SerializeField]
        private Button _infoButton;
        [SerializeField]
        private Text _nameText;
        [SerializeField]
        private Text _powerText;
        [SerializeField]
        private Text _timeText;
        [SerializeField]
        private Text _acceptText;
        [SerializeField]
        private Button _acceptButton;
        [SerializeField]
        private Text _rejectText;
        [SerializeField]
        private Button _rejectButton;
        [SerializeField]
        private Text _revokeText;
        [SerializeField]
        private Button _revokeButton;
        [SerializeField]
        private ShaderSwitcher _shaderSwitcherRevoke;

        /// <summary>
        /// Identifies the row in every event it raises and through UserId; it is 0 until SetContent
        /// runs.
        /// </summary>
        private int _userId;

        private OneListener<int> _infoListener = new OneListener<int>();
        public event Action<int> INFO
        {
            add { _infoListener.Add(value); }
            remove { _infoListener.Remove(value); }
        }

        private OneListener<int> _acceptListener = new OneListener<int>();
        public event Action<int> ACCEPT
        {
            add { _acceptListener.Add(value); }
            remove { _acceptListener.Remove(value); }
        }

        private OneListener<int> _rejectListener = new OneListener<int>();
        public event Action<int> REJECT
        {
            add { _rejectListener.Add(value); }
            remove { _rejectListener.Remove(value); }
        }

        private OneListener<int> _revokeListener = new OneListener<int>();
        public event Action<int> REVOKE
        {
            add { _revokeListener.Add(value); }
            remove { _revokeListener.Remove(value); }
        }

        public int UserId
        {
            get { return _userId; }
        }

        /// <summary>
        /// Wiring happens once in Awake, so buttons hidden later by SetContent keep their listeners
        /// and work again when shown. The icon and info buttons share one handler and both raise
        /// INFO.
        /// </summary>
        private void Awake()
        {
            if (_infoButton)
                _infoButton.onClick.AddListener(Infohandler);

            if (_iconButton)
                _iconButton.onClick.AddListener(Infohandler);

            if (_acceptButton)
                _acceptButton.onClick.AddListener(AcceptHandler);

            if (_rejectButton)
                _rejectButton.onClick.AddListener(RejectHandler);

            if (_revokeButton)
                _revokeButton.onClick.AddListener(RevokeHandler);
        }

        public void SetContent(ClanRotationRequestItemEntity entity)
        {
            _userId = entity.UserId;

            if (_iconImage)
                _iconImage.SetSprite(entity.Icon);

            if (_nameText)
                _nameText.text = entity.Name;

            if (_powerText)
                _powerText.text = entity.Power;

            if (_timeText)
                _timeText.text = entity.Time;

            if (_acceptText)
                _acceptText.text = entity.Accept;

            if (_rejectText)
                _rejectText.text = entity.Reject;

            // Revoke text is written even when the revoke button is about to be hidden, so the
            // label is already in place if a later call shows it.
            if (_revokeText)
                _revokeText.text = entity.Revoke;

            // Each flag toggles the button's GameObject; an inbox row, with accept and reject
            // enabled and revoke disabled, ends with two buttons active and revoke inactive.
            if (_acceptButton)
                _acceptButton.gameObject.SetActive(entity.EnableAccept);

            if (_rejectButton)
                _rejectButton.gameObject.SetActive(entity.EnableReject);

            if (_revokeButton)
                _revokeButton.gameObject.SetActive(entity.EnableRevoke);

            // RevokeGrayscale goes straight to ShaderSwitcher.Switch, whether or not the revoke
            // button is active.
            if (_shaderSwitcherRevoke)
                _shaderSwitcherRevoke.Switch(entity.RevokeGrayscale);
        }

        /// <summary>
        /// Handlers read _userId at click time, so a reused row reports whichever user SetContent
        /// set last.
        /// </summary>
        private void Infohandler()
        {
            _infoListener.Invoke(_userId);
        }

        private void AcceptHandler()
        {
            _acceptListener.Invoke(_userId);
        }

        private void RejectHandler()
        {
            _rejectListener.Invoke(_userId);
        }

        private void RevokeHandler()
        {
            _revokeListener.Invoke(_userId);
        }
    }
}
