/*
 * Displays the details of a found account next to recovery and cancel actions. SetContent copies
 * each string and sprite of an AuthFoundBasePopupEntity into its matching label or image. Clicks
 * on the two buttons are relayed through the RECOVERY and CANCEL events. Every serialized
 * reference is optional, and a missing one is skipped both when wiring buttons and when filling
 * content, so a prefab may leave out any element. Button listeners are added once in Awake and
 * never removed, so they last for the object's lifetime.
 */
using System;
using System.Collections.Generic;
using Pirates.UI.Views;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Windows
{
    public class AuthFoundBasePopupView : BaseWindowView
    {
        /// <summary>
        /// Most labels come in pairs: a caption field such as _powerText and a value field such as
        /// _powerValueText, each fed from the entity property with the matching name.
        /// </summary>
        [SerializeField]
        private Text _hintTopText;
        [SerializeField]
        private Text _titleText;
        /// <summary>
        /// _socialIconImage is a plain Image while _iconImage is an ImageOverride; both are filled
        /// through a SetSprite call that takes the entity's sprite.
        /// </summary>
        [SerializeField]
        private Image _socialIconImage;
        [SerializeField]
        private ImageOverride _iconImage;
        [SerializeField]
        private Text _nameText;
        [SerializeField]
        private Text _powerText;
        [SerializeField]
        private Text _powerValueText;
        [SerializeField]
        private Text _ratingText;
        [SerializeField]
        private Text _ratingValueText;
        [SerializeField]
        private Text _archipelagoText;
        [SerializeField]
        private Text _archipelagoValueText;
        [SerializeField]
        private Text _startTimeText;
        [SerializeField]
        private Text _startTimeValueText;
        [SerializeField]
        private Text _linkTimeText;
        [SerializeField]
        private Text _linkTimeValueText;
        [SerializeField]
        private Text _hintBottom1Text;
        [SerializeField]
        private Text _hintBottom2Text;
        [SerializeField]
        private Text _recoveryText;
        [SerializeField]
        private Button _recoveryButton;
        [SerializeField]
        private Text _cancelText;
        [SerializeField]
        private Button _cancelButton;

        /// <summary>
        /// Subscribers added through the event accessors are stored here; the button's onClick
        /// calls Invoke, which reaches them.
        /// </summary>
        private OneListener _recoveryListener = new OneListener();
        private OneListener _cancelListener = new OneListener();

        public event System.Action RECOVERY
        {
            add { _recoveryListener.Add(value); }
            remove { _recoveryListener.Remove(value); }
        }

        public event System.Action CANCEL
        {
            add { _cancelListener.Add(value); }
            remove { _cancelListener.Remove(value); }
        }

        /// <summary>
        /// Wiring happens in Awake rather than OnEnable, so it runs once, and disabling the popup
        /// does not detach the buttons.
        /// </summary>
        private void Awake()
        {
            // Unity's bool conversion treats an unassigned or destroyed reference as false, so a
            // missing button is simply left unwired.
            if (_recoveryButton)
            {
                _recoveryButton.onClick.AddListener(_recoveryListener.Invoke);
            }
            if (_cancelButton)
            {
                _cancelButton.onClick.AddListener(_cancelListener.Invoke);
            }
        }

        /// <summary>
        /// Each field is written under its own guard, in declaration order. The entity itself must
        /// be non-null, since every branch reads from it.
        /// </summary>
        public void SetContent(AuthFoundBasePopupEntity entity)
        {
            if (_hintTopText)
            {
                _hintTopText.text = entity.HintTop;
            }
            if (_titleText)
            {
                _titleText.text = entity.Title;
            }
            if (_socialIconImage)
            {
                _socialIconImage.SetSprite(entity.SocialIcon);
            }
            if (_iconImage)
            {
                _iconImage.SetSprite(entity.Icon);
            }
            if (_nameText)
            {
                _nameText.text = entity.Name;
            }
            if (_powerText)
            {
                _powerText.text = entity.Power;
            }
            if (_powerValueText)
            {
                _powerValueText.text = entity.PowerValue;
            }
            if (_ratingText)
            {
                _ratingText.text = entity.Rating;
            }
            if (_ratingValueText)
            {
                _ratingValueText.text = entity.RatingValue;
            }
            if (_archipelagoText)
            {
                _archipelagoText.text = entity.Archipelago;
            }
            if (_archipelagoValueText)
            {
                _archipelagoValueText.text = entity.ArchipelagoValue;
            }
            if (_startTimeText)
            {
                _startTimeText.text = entity.StartTime;
            }
            if (_startTimeValueText)
            {
                _startTimeValueText.text = entity.StartTimeValue;
            }
            if (_linkTimeText)
            {
                _linkTimeText.text = entity.LinkTime;
            }
            if (_linkTimeValueText)
            {
                _linkTimeValueText.text = entity.LinkTimeValue;
            }
            if (_hintBottom1Text)
            {
                _hintBottom1Text.text = entity.HintBottom1;
            }
            if (_hintBottom2Text)
            {
                _hintBottom2Text.text = entity.HintBottom2;
            }
            if (_recoveryText)
            {
                _recoveryText.text = entity.Recovery;
            }
            if (_cancelText)
            {
                _cancelText.text = entity.Cancel;
            }
        }
    }
}
