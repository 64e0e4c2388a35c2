/*
 * Unity view for one row of the rotation action list: SetContent shows a user's icon, name, power,
 * action text, action icon and time, and remembers the user id. A click on either the info button
 * or the icon raises INFO with that id, so a subscriber can tell which user was chosen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Windows
{
    public class ClanRotationActionView : MonoBehaviour
    {
        [SerializeField]
        private ImageOverride _iconImage;
        [SerializeField]
        private Button _infoButton;
        [SerializeField]
        private Button _iconButton;
        [SerializeField]
        private Text _nameText;
        [SerializeField]
        private Text _powerText;
        [SerializeField]
        private Text _actionText;
        [SerializeField]
        private Text _timeText;
        [SerializeField]
        private Image _actionImage;

        /// <summary>
        /// Set only by SetContent; it stays 0 until then, so a click before content is set reports
        /// user 0.
        /// </summary>
        private int _userId;

        private OneListener<int> _infoListener = new OneListener<int>();
        public event Action<int> INFO
        {
            add { _infoListener.Add(value); }
            remove { _infoListener.Remove(value); }
        }

        public int UserId
        {
            get { return _userId; }
        }

        private void Awake()
        {
            // Both buttons share one handler, so tapping the icon and tapping the info button give
            // the same result.
            if (_infoButton)
                _infoButton.onClick.AddListener(Infohandler);

            if (_iconButton)
                _iconButton.onClick.AddListener(Infohandler);
        }

        public void SetContent(ClanRotationActionEntity entity)
        {
            _userId = entity.UserId;

            if (_iconImage)
                _iconImage.SetSprite(entity.Icon);

            if (_nameText)
                _nameText.text = entity.Name;

            if (_powerText)
                _powerText.text = entity.Power;

            if (_actionText)
                _actionText.text = entity.ActionText;

            if (_timeText)
                _timeText.text = entity.Time;

            if (_actionImage)
                _actionImage.SetSprite(entity.ActionIcon);
        }

        private void Infohandler()
        {
            _infoListener.Invoke(_userId);
        }
    }
}
