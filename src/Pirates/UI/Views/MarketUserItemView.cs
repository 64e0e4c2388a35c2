/*
 * One clan member row in the market list. It shows an icon, a name, a rating and a help button,
 * and raises INFO_CLICK with the user id or HELP_CLICK with the id and coordinates. The id and
 * coordinates stored by SetId are sent with each click, so a pooled row reused for another member
 * reports the new member once SetId is called again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class MarketUserItemView : MonoBehaviour
    {
        [SerializeField] private ImageOverride _userIcon;
        [SerializeField] private Button _infoButton;
        [SerializeField] private Text _userName;
        [SerializeField] private Text _powerText;
        [SerializeField] private Text _powerValueText;
        [SerializeField] private Button _helpButton;
        [SerializeField] private Text _helpButtonText;
        
        /// <summary>
        /// Subscribers are kept here, apart from the buttons, and are reached through the events
        /// below.
        /// </summary>
        private readonly OneListener<int> _onInfoClick = new OneListener<int>();
        private readonly OneListener<int, Point> _onHelpClick = new OneListener<int, Point>();

        public event Action<int> INFO_CLICK
        {
            add { this._onInfoClick.Add(value); }
            remove { this._onInfoClick.Remove(value); }
        }

        public event Action<int, Point> HELP_CLICK
        {
            add { this._onHelpClick.Add(value); }
            remove { this._onHelpClick.Remove(value); }
        }

        /// <summary>
        /// The mediator matches this id when a member leaves the clan.
        /// </summary>
        public int Id { get; private set; }

        /// <summary>
        /// Each call adds another pair of button listeners, so it must be called once per row; the
        /// window view calls it only for newly created rows.
        /// </summary>
        public void Initialize()
        {
            _infoButton.onClick.AddListener(this.OnInfoButtonClick);
            _helpButton.onClick.AddListener(this.OnHelpButtonClick);
        }

        public void SetId(int id, Point coords)
        {
            this.Id = id;
            this.Coords = coords;
        }

        public Point Coords
        {
            get;
            set;
        }

        public void SetIcon(AsyncSprite icon)
        {
            AsyncImageUtils.SetSprite(_userIcon, icon);
        }

        public void SetUserName(string name)
        {
            _userName.text = name;
        }
        
        public void SetPowerText(string value)
        {
        }

        public void SetPowerValue(string value)
        {
            _powerValueText.text = value;
        }

        public void SetHelpButtonText(string value)
        {
            _helpButtonText.text = value;
        }

        /// <summary>
        /// Sends the values from the most recent SetId call.
        /// </summary>
        private void OnHelpButtonClick()
        {
            this._onHelpClick.Invoke(this.Id, this.Coords);
        }

        private void OnInfoButtonClick()
        {
            this._onInfoClick.Invoke(this.Id);
        }
    }
}
