/*
 * Clan window view: holds the header texts, crest, the three tab views and three tab toggles, plus
 * help and join-request bubbles. SetContent, Title and Gerb write values into whichever widgets
 * are assigned. Turning a tab toggle on raises SELECT_TAB with its ClanTabId. SetTabId lets the
 * mediator turn a toggle on from code, which in turn raises the same event.
 */
using UnityEngine;
using UnityEngine.UI;
using Pirates.UI.Views;

namespace Pirates.UI.Windows
{
    public class ClanWindowView : BaseWindowView
    {
        [SerializeField]
        private TextOverride _windowTitleText;
        [SerializeField]
        private InfoClanTabView _infoClanView;
        [SerializeField]
        private ClanTabView _clanTabView;
        [SerializeField]
        private SearchClanTabView _searchTabView;
        [SerializeField]
        private GerbView _gerbView;

        [SerializeField]
        private Text _rationgTitleText;
        [SerializeField]
        private Text _ratingText;

        [SerializeField]
        private ImageOverride _regionIcon;
        [SerializeField]
        private Text _regionTitleText;
        [SerializeField]
        private Text _regionText;

        [SerializeField]
        private Text _clanTypeTitleText;
        [SerializeField]
        private Text _typeText;

        [SerializeField]
        private Text _memberTitleText;
        [SerializeField]
        private Text _memberText;

        [SerializeField]
        private Toggle _infoToggle;
        [SerializeField]
        private Toggle _clanToggle;
        [SerializeField]
        private Toggle _searchToggle;

        [SerializeField]
        private Text _infoText;
        [SerializeField]
        private Text _clanText;
        [SerializeField]
        private Text _searchText;

    	[SerializeField]
    	private NotificationBubbleComponentView _helpNotificationBubble;

    	[SerializeField]
    	private NotificationBubbleComponentView _rotationNotificationBubble;

        /// <summary>
        /// Raised with the tab id whenever a tab toggle becomes on.
        /// </summary>
        private OneListener<ClanTabId> _selectTabListener = new OneListener<ClanTabId>();
        public event System.Action<ClanTabId> SELECT_TAB
        {
            add { _selectTabListener.Add(value); }
            remove { _selectTabListener.Remove(value); }
        }

        #region BaseWindowView implementation
        private void Awake ()
        {
            // Each toggle handler acts only on true, so a toggle turning off raises nothing.
            if (_infoToggle) _infoToggle.onValueChanged.AddListener(InfoHandler);
            if (_clanToggle) _clanToggle.onValueChanged.AddListener(ClanHandler);
            if (_searchToggle) _searchToggle.onValueChanged.AddListener(SearchHandler);

        }
        #endregion

        /// <summary>
        /// Unassigned widgets are skipped, and entity.TabId is not read here.
        /// </summary>
        public void SetContent(ClanWindowEntity entity)
        {
            if (_infoText) _infoText.text = entity.Info;
            if (_clanText) _clanText.text = entity.Clan;
            if (_searchText) _searchText.text = entity.Search;

            if (_rationgTitleText) _rationgTitleText.text = entity.RatingTitle;
            if (_ratingText) _ratingText.text = entity.Rating;

            if (_regionTitleText) _regionTitleText.text = entity.RegionTitle;
            if (_regionText) _regionText.text = entity.Region;
            if (_regionIcon) _regionIcon.SetSprite(entity.RegionIcon);

            if (_clanTypeTitleText) _clanTypeTitleText.text = entity.ClanTypeTitle;
            if (_typeText) _typeText.text = entity.Type;

            if (_memberTitleText) _memberTitleText.text = entity.MemberTitle;
            if (_memberText) _memberText.text = entity.Member;
        }

        /// <summary>
        /// Write-only; ignored when no title text is assigned.
        /// </summary>
        public string Title
        {
            set {
                if (_windowTitleText)
                    _windowTitleText.text = value;
            }
        }

        /// <summary>
        /// Write-only; passes the crest entity to the GerbView when one is assigned.
        /// </summary>
        public GerbEntity Gerb
        {
            set {
                if (_gerbView)
                    _gerbView.SetContent(value);
            }
        }

        /// <summary>
        /// Turns on the toggle for id and returns true only if it was off; setting isOn fires
        /// onValueChanged, so the matching handler raises SELECT_TAB. Returns false when the toggle
        /// is missing or already on, and for an id without a case.
        /// </summary>
        public bool SetTabId (ClanTabId id)
        {
            switch (id)
            {
                case ClanTabId.CLAN:
                    if (_clanToggle && !_clanToggle.isOn)
                    {
                        _clanToggle.isOn = true;
                        return true;
                    }
                    break;
                case ClanTabId.INFO:
                    if (_infoToggle && !_infoToggle.isOn)
                    {
                        _infoToggle.isOn = true;
                        return true;
                    }
                    break;
                case ClanTabId.SEARCH:
                    if (_searchToggle && !_searchToggle.isOn)
                    {
                        _searchToggle.isOn = true;
                        return true;
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// Child views, read by ClanWindowMediator to build the tab mediators and the crest
        /// mediator.
        /// </summary>
        public InfoClanTabView InfoClanView { get { return _infoClanView; } }
        public ClanTabView ClanTabView { get { return _clanTabView; } }
        public SearchClanTabView SearchTabView { get { return _searchTabView; } }
        public GerbView GerbView { get { return _gerbView; } }

        #region Tab Selectors
        /// <summary>
        /// Selecting the info tab raises SELECT_TAB with INFO; the clan and search handlers below
        /// do the same for their tabs.
        /// </summary>
        public void InfoHandler (bool value)
        {
            if (value)
                _selectTabListener.Invoke(ClanTabId.INFO);
        }

    	/// <summary>
    	/// Hides the bubble for counts of 0 or below but still writes the value; for example, 3
    	/// shows the bubble with 3.
    	/// </summary>
    	public void UpdateHelpRequestBubble(int value)
    	{
    		_helpNotificationBubble.Visible = value > 0;
    		_helpNotificationBubble.SetValue = value;
    	}

    	/// <summary>
    	/// Same rule, for the join-request bubble.
    	/// </summary>
    	public void UpdateRotationBubble(int value)
    	{
    		_rotationNotificationBubble.Visible = value > 0;
    		_rotationNotificationBubble.SetValue = value;
    	}

        private void ClanHandler (bool value)
        {
            if (value)
                _selectTabListener.Invoke(ClanTabId.CLAN);
        }

        private void SearchHandler (bool value)
        {
            if (value)
                _selectTabListener.Invoke(ClanTabId.SEARCH);
        }
        #endregion
    }
}
