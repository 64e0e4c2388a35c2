/*
 * Shows two account summaries side by side, the linked account and the current player, with a
 * confirmation input and rewrite and cancel buttons. SetContent copies each entity field into its
 * label or image and skips any reference left unassigned. It then colors the current account's
 * level, island and start values by whether they match the linked account's. Typing in the input
 * hides the warning. ShowWarning starts an Update-driven fade of the warning background along
 * _animationCurve, which runs until HideWarning stops it. Button clicks are relayed through the
 * REWRITE and CANCEL events.
 */
using System;
using System.Collections.Generic;
using Pirates.UI.Views;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Windows
{
    public class AuthLinkReplacePopupView : BaseWindowView
    {
        /// <summary>
        /// Fields with FB in the name hold the linked account's column; the same names without FB
        /// hold the current player's column.
        /// </summary>
        [SerializeField]
        private Text _hintTopText;
        [SerializeField]
        private Text _titleFBText;
        [SerializeField]
        private Image _socialIconImage;
        [SerializeField]
        private ImageOverride _avatarFBImage;
        [SerializeField]
        private Text _userNameFBText;
        [SerializeField]
        private Text _powerFBText;
        [SerializeField]
        private Text _powerValueFBText;
        [SerializeField]
        private Text _levelFBText;
        [SerializeField]
        private Text _levelValueFBText;
        [SerializeField]
        private Text _islandFBText;
        [SerializeField]
        private Text _islandValueFBText;
        [SerializeField]
        private Text _startFBText;
        [SerializeField]
        private Text _startValueFBText;
        [SerializeField]
        private Text _dataLinkFBText;
        [SerializeField]
        private Text _dataLinkValueFBText;
        [SerializeField]
        private Text _hintText;
        [SerializeField]
        private Text _titleText;
        [SerializeField]
        private ImageOverride _avatarImage;
        [SerializeField]
        private Text _userNameText;
        [SerializeField]
        private Text _powerText;
        [SerializeField]
        private Text _powerValueText;
        [SerializeField]
        private Text _levelText;
        [SerializeField]
        private Text _levelValueText;
        [SerializeField]
        private Text _islandText;
        [SerializeField]
        private Text _islandValueText;
        [SerializeField]
        private Text _startText;
        [SerializeField]
        private Text _startValueText;
        [SerializeField]
        private Text _dataLinkText;
        [SerializeField]
        private Text _dataLinkValueText;
        [SerializeField]
        private Text _rewriteText;
        [SerializeField]
        private Text _cancelText;
        [SerializeField]
        private Button _rewriteButton;
        [SerializeField]
        private Button _cancelButton;
        [SerializeField]
        private Text _warningText;
        /// <summary>
        /// Its text is read and written through the InputField property, and the mediator compares
        /// it against the confirmation word.
        /// </summary>
        [SerializeField]
        private InputField _inputField;
        /// <summary>
        /// Enabled only while the warning is shown; Update drives its alpha every frame from
        /// _animationCurve.
        /// </summary>
        [SerializeField]
        private Image _warningBackImage;
        /// <summary>
        /// Evaluated with the seconds since ShowWarning as input, and the result is used as alpha,
        /// so the curve's shape alone decides how the warning background appears over time.
        /// </summary>
        [SerializeField]
        private AnimationCurve _animationCurve;

        /// <summary>
        /// Value color used when a current-account value equals the linked one; DiferrentColor
        /// marks values that differ.
        /// </summary>
        private static Color DefaultColor = new Color(0.38f,0.29f,0.22f,1f);
        private static Color DiferrentColor = new Color(0.67f,0.18f,0.21f,1f);

        /// <summary>
        /// Stores the REWRITE and CANCEL subscribers; each button's onClick calls Invoke on its
        /// listener.
        /// </summary>
        private OneListener _rewriteListener = new OneListener();
        private OneListener _cancelListener = new OneListener();

        public event System.Action REWRITE
        {
            add { _rewriteListener.Add(value); }
            remove { _rewriteListener.Remove(value); }
        }

        public event System.Action CANCEL
        {
            add { _cancelListener.Add(value); }
            remove { _cancelListener.Remove(value); }
        }

        /// <summary>
        /// Listeners are added once in Awake and never removed, so they stay wired across disable
        /// and enable.
        /// </summary>
        private void Awake()
        {
            if (_rewriteButton)
            {
                _rewriteButton.onClick.AddListener(_rewriteListener.Invoke);
            }
            if (_cancelButton)
            {
                _cancelButton.onClick.AddListener(_cancelListener.Invoke);
            }
            if (_inputField)
            {
                // Any change to the text hides the warning, so it disappears as soon as the player
                // starts correcting the input.
                _inputField.onValueChanged.AddListener(ValueChangedHandler);
            }
        }

        private void ValueChangedHandler(string text)
        {
            HideWarning();
        }

        /// <summary>
        /// The entity must be non-null, since every branch reads from it; null strings are written
        /// to labels unchanged.
        /// </summary>
        public void SetContent(AuthLinkReplacePopupEntity entity)
        {
            if (_hintTopText)
            {
                _hintTopText.text = entity.HintTopText;
            }
            if (_titleFBText)
            {
                _titleFBText.text = entity.TitleFBText;
            }
            if (_socialIconImage)
            {
                _socialIconImage.SetSprite(entity.SocialIcon);
            }
            if (_avatarFBImage)
            {
                _avatarFBImage.SetSprite(entity.AvatarFBImage);
            }
            if (_userNameFBText)
            {
                _userNameFBText.text = entity.UserNameFBText;
            }
            if (_powerFBText)
            {
                _powerFBText.text = entity.PowerFBText;
            }
            if (_powerValueFBText)
            {
                _powerValueFBText.text = entity.PowerValueFBText;
            }
            if (_levelFBText)
            {
                _levelFBText.text = entity.LevelFBText;
            }
            if (_levelValueFBText)
            {
                _levelValueFBText.text = entity.LevelValueFBText;
            }
            if (_islandFBText)
            {
                _islandFBText.text = entity.IslandFBText;
            }
            if (_islandValueFBText)
            {
                _islandValueFBText.text = entity.IslandValueFBText;
            }
            if (_startFBText)
            {
                _startFBText.text = entity.StartFBText;
            }
            if (_startValueFBText)
            {
                _startValueFBText.text = entity.StartValueFBText;
            }
            if (_dataLinkFBText)
            {
                _dataLinkFBText.text = entity.DataLinkFBText;
            }
            if (_dataLinkValueFBText)
            {
                _dataLinkValueFBText.text = entity.DataLinkValueFBText;
            }
            if (_hintText)
            {
                _hintText.text = entity.HintText;
            }
            if (_titleText)
            {
                _titleText.text = entity.TitleText;
            }
            if (_avatarImage)
            {
                _avatarImage.SetSprite(entity.AvatarImage);
            }
            if (_userNameText)
            {
                _userNameText.text = entity.UserNameText;
            }
            if (_powerText)
            {
                _powerText.text = entity.PowerText;
            }
            if (_powerValueText)
            {
                _powerValueText.text = entity.PowerValueText;
            }
            if (_levelText)
            {
                _levelText.text = entity.LevelText;
            }
            if (_levelValueText)
            {
                _levelValueText.text = entity.LevelValueText;
            }
            if (_islandText)
            {
                _islandText.text = entity.IslandText;
            }
            if (_islandValueText)
            {
                _islandValueText.text = entity.IslandValueText;
            }
            if (_startText)
            {
                _startText.text = entity.StartText;
            }
            if (_startValueText)
            {
                _startValueText.text = entity.StartValueText;
            }
            if (_dataLinkText)
            {
                _dataLinkText.text = entity.DataLinkText;
            }
            if (_dataLinkValueText)
            {
                _dataLinkValueText.text = entity.DataLinkValueText;
            }
            if (_rewriteText)
            {
                _rewriteText.text = entity.RewriteText;
            }
            if (_cancelText)
            {
                _cancelText.text = entity.CancelText;
            }
            if (_warningText)
            {
                _warningText.text = entity.Warning;
            }
            // Comparisons ignore case and run only when both labels of a pair exist. For example,
            // a linked level "5" against a current "5" gives DefaultColor, while "5" against "7"
            // gives DiferrentColor. Only the current account's label is recolored.
            if (_levelValueFBText && _levelValueText)
            {
                _levelValueText.color = string.Compare(entity.LevelValueFBText,entity.LevelValueText,true) == 0 ? DefaultColor : DiferrentColor;
            }
            if (_islandValueFBText && _islandValueText)
            {
                _islandValueText.color = string.Compare(entity.IslandValueFBText, entity.IslandValueText, true) == 0 ? DefaultColor : DiferrentColor;
            }
            if (_startValueFBText && _startValueText)
            {
                _startValueText.color = string.Compare(entity.StartValueFBText, entity.StartValueText, true) == 0 ? DefaultColor : DiferrentColor;
            }
        }

        /// <summary>
        /// Unscaled time at which the warning was shown, reset to 0 on hide; Update subtracts it to
        /// get the curve input.
        /// </summary>
        private float time;
        /// <summary>
        /// Gates Update, so the background color is animated only between ShowWarning and
        /// HideWarning.
        /// </summary>
        private bool _warningShow;

        /// <summary>
        /// Calling ShowWarning again restarts the curve from its beginning, because the start time
        /// is overwritten.
        /// </summary>
        public void ShowWarning()
        {
            // Unscaled time keeps the animation running even when Time.timeScale is 0.
            time = Time.unscaledTime;
            _warningShow = true;
            if (_warningBackImage)
            {
                _warningBackImage.enabled = true;
            }
        }

        public void HideWarning()
        {
            time = 0;
            _warningShow = false;
            if (_warningBackImage)
            {
                _warningBackImage.enabled = false;
            }
        }

        /// <summary>
        /// Reads and writes the input's text directly. _inputField must be assigned, because this
        /// property does not null-check it the way other references are checked.
        /// </summary>
        public string InputField
        {
            get { return _inputField.text; }
            set { _inputField.text = value; }
        }

        private void Update()
        {
            if (_warningShow && _warningBackImage)
            {
                // The color is white with the curve's value as alpha. For example, with a linear
                // curve from 0 at time 0 to 1 at 0.5, the background is half visible 0.25 seconds
                // after ShowWarning.
                _warningBackImage.color = new Color(1f, 1f, 1f, _animationCurve.Evaluate(Time.unscaledTime - time));
            }
        }
    }
}
