/*
 * Displays one clan member row. A caller fills a ClanMemberEntity and passes it to SetContent.
 * SetContent writes each field into whichever serialized widgets are assigned and toggles
 * visibility for online state, the last row and the player's own row. Clicks on the info or icon
 * button raise INFO, and the placeholder button raises PLACEHOLDER. Each event carries the user id
 * stored by the latest SetContent.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Windows
{
    public class ClanMemberEntity
    {
        public int UserId;
        public AsyncSprite Icon;
        public string Name;
        public string RatingTitle;
        public string Rating;
        public string LastOnline;
        /// <summary>
        /// Online flag; when true SetContent shows the online marker and hides the last-online
        /// text, and when false it does the reverse.
        /// </summary>
        public bool IsInline;
        public string MemberStatus;
        /// <summary>
        /// Set on the final row so SetContent hides its bottom divider.
        /// </summary>
        public bool LastObject;
        /// <summary>
        /// Marks the local player's row: the normal rating and status texts are hidden and the
        /// values go to the _my widgets instead.
        /// </summary>
        public bool MySelf;
    }

    public class ClanMemberItemView : MonoBehaviour
    {
        [SerializeField]
        private ImageOverride _iconImage;
        [SerializeField]
        private TextOverride _nameText;
        [SerializeField]
        private Text _ratingTitleText;
        [SerializeField]
        private Text _ratingText;
        [SerializeField]
        private Text _lastOnlineText;
        [SerializeField]
        private GameObject _onlineObject;
        [SerializeField]
        private Text _memberStatusText;
        [SerializeField]
        private Button _infoButton;
        [SerializeField]
        private Button _iconButton;
        [SerializeField]
        private Button _placeholderButton;
        [SerializeField]
        private GameObject _bottomLine;

        [SerializeField]
        private Text _myPowerText;
        [SerializeField]
        private Text _myStatusText;
        [SerializeField]
        private GameObject _myObject;

        /// <summary>
        /// User id sent with INFO and PLACEHOLDER; it is 0 until SetContent runs.
        /// </summary>
        private int _userId;

        private OneListener<int> _infoListener = new OneListener<int>();
        public event System.Action<int> INFO
        {
            add { _infoListener.Add(value); }
            remove { _infoListener.Remove(value); }
        }

        private OneListener<int> _placeholderListener = new OneListener<int>();
        public event System.Action<int> PLACEHOLDER
        {
            add { _placeholderListener.Add(value); }
            remove { _placeholderListener.Remove(value); }
        }

        #region MonoBehaviour implementation
        /// <summary>
        /// The info and icon buttons both raise INFO; any button left unassigned is skipped.
        /// </summary>
        private void Awake ()
        {
            if (_infoButton) _infoButton.onClick.AddListener(InfoHandler);
            if (_iconButton) _iconButton.onClick.AddListener(InfoHandler);
            if (_placeholderButton) _placeholderButton.onClick.AddListener(PlaceHolderHandler);
        }
        #endregion

        private void PlaceHolderHandler ()
        {
            _placeholderListener.Invoke(_userId);
        }

        private void InfoHandler ()
        {
            _infoListener.Invoke(_userId);
        }

        public void SetContent(ClanMemberEntity entity)
        {
            _userId = entity.UserId;
            if (_iconImage) _iconImage.SetSprite(entity.Icon);

            if (_nameText) _nameText.text = entity.Name;

            if (_ratingTitleText) _ratingTitleText.text = entity.RatingTitle;
            if (_ratingText)
            {
                _ratingText.text = entity.Rating;
                _ratingText.gameObject.SetActive(!entity.MySelf);
            }

            if (_lastOnlineText) _lastOnlineText.text = entity.LastOnline;
            if (_onlineObject) _onlineObject.SetActive(entity.IsInline);

            if (_memberStatusText)
            {
                _memberStatusText.text = entity.MemberStatus;
                _memberStatusText.gameObject.SetActive(!entity.MySelf);
            }

            // Repeats the _onlineObject toggle above and also swaps the last-online text, so an
            // online member shows only the marker and an offline one only the time.
            if(entity.IsInline)
            {
                if (_lastOnlineText) _lastOnlineText.gameObject.SetActive(false);
                if (_onlineObject) _onlineObject.SetActive(true);
            }
            else
            {
                if (_lastOnlineText) _lastOnlineText.gameObject.SetActive(true);
                if (_onlineObject) _onlineObject.SetActive(false);
            }

            if (_bottomLine) _bottomLine.SetActive(!entity.LastObject);

            if (_myObject) _myObject.SetActive(entity.MySelf);
            // Own-row texts are written only for the player's row; other rows leave them
            // untouched.
            if (entity.MySelf)
            {
                if (_myPowerText) _myPowerText.text = entity.Rating;
                if (_myStatusText) _myStatusText.text = entity.MemberStatus;
            }
        }
    }
}
