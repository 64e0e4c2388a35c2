/*
 * Unity view that shows one participant of a battle report: title, name and its color, avatar,
 * coordinates, clan shield and name, power, power lost, level, and an optional action button.
 * SetData pushes a ReportPlayerEntity into the labels and records its Id, and Dispose resets
 * everything to neutral values. Three UI buttons are wired while the component is enabled. Each
 * click is forwarded through a OneListener field as a public event carrying the stored Id, so
 * subscribers learn which player was clicked without keeping their own mapping.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Pirates.UI.Windows;
using Pirates.UI.Entity;

namespace Pirates.UI.Views
{
    public class ReportPlayerView : MonoBehaviour
    {
        [SerializeField]
        private Text _title;
        [SerializeField]
        private Text _name;
        [SerializeField]
        private Button _infoButton;
        [SerializeField]
        private ImageOverride _avatar;
        [SerializeField]
        private Text _coordinatesLabel;
        [SerializeField]
        private Text _coordinatesValueLabel;
        [SerializeField]
        private Button _coordinatesButton;
        [SerializeField]
        private Text _powerLabel;
        [SerializeField]
        private Text _powerValueLabel;
        [SerializeField]
        private GerbView _clanShield;
        [SerializeField]
        private Text _clanNameLabel;
        [SerializeField]
        private Text _clanNameValueLabel;
        [SerializeField]
        private Text _powerLostLabel;
        [SerializeField]
        private Text _powerLostValueLabel;
        [SerializeField]
        private Text _levelLabel;
        [SerializeField]
        private Text _levelValueLabel;
        [SerializeField]
        private Text _buttonLabel;
        [SerializeField]
        private Button _button;

        /// <summary>
        /// Event storage behind the three public events; the add and remove accessors only forward
        /// to these, so the subscription rules are those of OneListener.
        /// </summary>
        private readonly OneListener<int> _onInfoClick = new OneListener<int>();
        private readonly OneListener<int> _onCoordinatesClick = new OneListener<int>();
        private readonly OneListener<int> _onButtonClick = new OneListener<int>();

        public event Action<int> OnInfoClick
        {
            add { _onInfoClick.Add(value); }
            remove { _onInfoClick.Remove(value); }
        }

        public event Action<int> OnCoordinatesClick
        {
            add { _onCoordinatesClick.Add(value); }
            remove { _onCoordinatesClick.Remove(value); }
        }

        public event Action<int> OnButtonClick
        {
            add { _onButtonClick.Add(value); }
            remove { _onButtonClick.Remove(value); }
        }

        /// <summary>
        /// Listeners are attached here and detached in OnDisable, so each enable and disable cycle
        /// keeps one registration per button instead of stacking duplicates that would fire the
        /// events repeatedly.
        /// </summary>
        void OnEnable()
        {
            if (_infoButton != null)
            {
                _infoButton.onClick.AddListener(OnClickHandler);
            }

            if (_coordinatesButton != null)
            {
                _coordinatesButton.onClick.AddListener(OnClickCoordinatesHandler);
            }

            if (_button != null)
            {
                _button.onClick.AddListener(OnClickButtonHandler);
            }
        }

        /// <summary>
        /// Mirrors OnEnable; RemoveListener must receive the same method that was added, so the
        /// handlers must stay named methods rather than fresh lambdas.
        /// </summary>
        void OnDisable()
        {
            if (_infoButton != null)
            {
                _infoButton.onClick.RemoveListener(OnClickHandler);
            }

            if (_coordinatesButton != null)
            {
                _coordinatesButton.onClick.RemoveListener(OnClickCoordinatesHandler);
            }

            if (_button != null)
            {
                _button.onClick.RemoveListener(OnClickButtonHandler);
            }
        }

        /// <summary>
        /// Copies every field of the entity. Id is stored only here in the view, and it is what all
        /// three click events report. data must be non-null.
        /// </summary>
        public void SetData(ReportPlayerEntity data)
        {
            Id = data.Id;
            TitleText = data.TitleText;
            NameText = data.NameText;
            NameColor = data.NameColor;
            CoordinatesTitle = data.CoordinatesTitle;
            CoordinatesValue = data.CoordinatesValue;
            Avatar = data.Avatar;
            ClanGerb = data.ClanGerb;
            ClanNameTitle = data.ClanNameTitle;
            ClanNameValue = data.ClanNameValue;
            PowerTitle = data.PowerTitle;
            PowerValue = data.PowerValue;
            PowerLostTitle = data.PowerLostTitle;
            PowerLostValue = data.PowerLostValue;
            PowerValue = data.PowerValue;
            LevelTitle = data.LevelTitle;
            LevelValue = data.LevelValue;
            ButtonText = data.ButtonText;
            ButtonEnable = data.ButtonEnable;
        }

        /// <summary>
        /// Resets the view for reuse. Id becomes -1, and the name color returns to white, the same
        /// value the NameColor getter reports when no name label exists. The avatar and shield
        /// receive null, and the action button is hidden.
        /// </summary>
        public void Dispose()
        {
            Id = -1;
            TitleText = string.Empty;
            NameText = string.Empty;
            NameColor = Color.white;
            CoordinatesTitle = string.Empty;
            CoordinatesValue = string.Empty;
            Avatar = null;
            ClanGerb = null;
            ClanNameTitle = string.Empty;
            ClanNameValue = string.Empty;
            PowerTitle = string.Empty;
            PowerValue = string.Empty;
            PowerLostTitle = string.Empty;
            PowerLostValue = string.Empty;
            LevelTitle = string.Empty;
            LevelValue = string.Empty;
            ButtonText = string.Empty;
            ButtonEnable = false;
        }


        /// <summary>
        /// Plain auto property that is not backed by any UI element; it is only echoed back through
        /// the click events.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Like the other string accessors, it returns empty when the label is unassigned and
        /// silently drops writes, so a prefab missing a field still renders the rest.
        /// </summary>
        public string TitleText
        {
            get { return _title == null ? string.Empty : _title.text; }
            set { if (_title != null) _title.text = value; }
        }

        public string NameText
        {
            get { return _name == null ? string.Empty : _name.text; }
            set { if (_name != null) _name.text = value; }
        }

        /// <summary>
        /// Color and text share the _name label, so both fall back when that label is missing.
        /// </summary>
        public Color NameColor
        {
            get { return _name == null ? Color.white : _name.color; }
            set { if (_name != null) _name.color = value; }
        }

        public string CoordinatesTitle
        {
            get { return _coordinatesLabel == null ? string.Empty : _coordinatesLabel.text; }
            set { if (_coordinatesLabel != null) _coordinatesLabel.text = value; }
        }

        public string CoordinatesValue
        {
            get { return _coordinatesValueLabel == null ? string.Empty : _coordinatesValueLabel.text; }
            set { if (_coordinatesValueLabel != null) _coordinatesValueLabel.text = value; }
        }

        /// <summary>
        /// Write-only: the sprite goes through AsyncImageUtils.SetSprite, which Dispose calls with
        /// null.
        /// </summary>
        public AsyncSprite Avatar
        {
            set { if (_avatar != null) AsyncImageUtils.SetSprite(_avatar, value); }
        }

        /// <summary>
        /// Write-only; the shield view builds its content from the entity, and Dispose passes null.
        /// </summary>
        public GerbEntity ClanGerb
        {
            set { if (_clanShield != null) _clanShield.SetContent(value); }
        }

        public string ClanNameTitle
        {
            get { return _clanNameLabel == null ? string.Empty : _clanNameLabel.text; }
            set { if (_clanNameLabel != null) _clanNameLabel.text = value; }
        }


        public string ClanNameValue
        {
            get { return _clanNameValueLabel == null ? string.Empty : _clanNameValueLabel.text; }
            set { if (_clanNameValueLabel != null) _clanNameValueLabel.text = value; }
        }

        public string PowerTitle
        {
            get { return _powerLabel == null ? string.Empty : _powerLabel.text; }
            set { if (_powerLabel != null) _powerLabel.text = value; }
        }

        public string PowerValue
        {
            get { return _powerValueLabel == null ? string.Empty : _powerValueLabel.text; }
            set { if (_powerValueLabel != null) _powerValueLabel.text = value; }
        }

        public string PowerLostTitle
        {
            get { return _powerLostLabel == null ? string.Empty : _powerLostLabel.text; }
            set { if (_powerLostLabel != null) _powerLostLabel.text = value; }
        }

        public string PowerLostValue
        {
            get { return _powerLostValueLabel == null ? string.Empty : _powerLostValueLabel.text; }
            set { if (_powerLostValueLabel != null) _powerLostValueLabel.text = value; }
        }

        public string LevelTitle
        {
            get { return _levelLabel == null ? string.Empty : _levelLabel.text; }
            set { if (_levelLabel != null) _levelLabel.text = value; }
        }

        public string LevelValue
        {
            get { return _levelValueLabel == null ? string.Empty : _levelValueLabel.text; }
            set { if (_levelValueLabel != null) _levelValueLabel.text = value; }
        }

        public string ButtonText
        {
            get { return _buttonLabel == null ? string.Empty : _buttonLabel.text; }
            set { if (_buttonLabel != null) _buttonLabel.text = value; }
        }

        /// <summary>
        /// Visibility is the button GameObject's own activeSelf flag, so the getter can report true
        /// while a hidden parent keeps the button off screen. With no button assigned, it reads
        /// false and writes are ignored.
        /// </summary>
        public bool ButtonEnable
        {
            get { return _button != null && _button.gameObject.activeSelf; }
            set { if (_button != null) _button.gameObject.SetActive(value); }
        }


        /// <summary>
        /// Each handler forwards the current Id, so the value reported is whatever SetData or
        /// Dispose last stored, and -1 after Dispose.
        /// </summary>
        void OnClickButtonHandler()
        {
            _onButtonClick.Invoke(Id);
        }

        void OnClickCoordinatesHandler()
        {
            _onCoordinatesClick.Invoke(Id);
        }

        void OnClickHandler()
        {
            _onInfoClick.Invoke(Id);
        }
    }
}
