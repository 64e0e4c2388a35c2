/*
 * Shows a popup with a description and two buttons, one to combine and one to combine all, and
 * turns their clicks into the OnCombine and OnCombineAll events. OnEnable hooks the buttons to
 * private handlers and OnDisable unhooks the same handlers. Each handler invokes a OneListener
 * that holds the event's subscribers. Text properties read and write the labels and tolerate
 * unassigned references.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class ToCombineAllPopupView : BaseWindowView
    {
        [SerializeField]
        private Text _descriptionLabel;
        [SerializeField]
        private Button _combineButton;
        [SerializeField]
        private Button _combineAllButton;
        [SerializeField]
        private Text _combineButtonLabel;
        [SerializeField]
        private Text _combineAllButtonLabel;
        private readonly OneListener _onCombine = new OneListener();
        private readonly OneListener _onCombineAll = new OneListener();
        /// <summary>
        /// Subscribers are stored in the OneListener rather than a delegate field, so they stay
        /// registered while the view is disabled, but only button clicks made while it is enabled
        /// reach them.
        /// </summary>
        public event Action OnCombine
        {
            add
            {
                _onCombine.Add(value);
            }
            remove
            {
                _onCombine.Remove(value);
            }
        }

        public event Action OnCombineAll
        {
            add
            {
                _onCombineAll.Add(value);
            }
            remove
            {
                _onCombineAll.Remove(value);
            }
        }

        /// <summary>
        /// Adds the same method groups that OnDisable removes, so each enable and disable cycle
        /// attaches and then detaches each handler once; a button left unassigned in the Inspector
        /// is skipped.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            if (_combineButton != null)
            {
                _combineButton.onClick.AddListener(this.OnApplyHandler);
            }
            if (_combineAllButton != null)
            {
                _combineAllButton.onClick.AddListener(this.OnBuyHandler);
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            if (_combineButton != null)
            {
                _combineButton.onClick.RemoveListener(this.OnApplyHandler);
            }
            if (_combineAllButton != null)
            {
                _combineAllButton.onClick.RemoveListener(this.OnBuyHandler);
            }
        }

        /// <summary>
        /// With no label assigned, reading gives an empty string and writing is silently dropped;
        /// the two label properties below follow the same rule.
        /// </summary>
        public string DescriptionText
        {
            get
            {
                if (_descriptionLabel != null)
                {
                    return _descriptionLabel.text;
                }
                return string.Empty;
            }
            set
            {
                if (_descriptionLabel != null)
                {
                    _descriptionLabel.text = value;
                }
            }
        }

        public string CombineButtonLabel
        {
            get
            {
                if (_combineButtonLabel != null)
                {
                    return _combineButtonLabel.text;
                }
                return string.Empty;
            }
            set
            {
                if (_combineButtonLabel != null)
                {
                    _combineButtonLabel.text = value;
                }
            }
        }

        public string CombineAllButtonLabel
        {
            get
            {
                if (_combineAllButtonLabel != null)
                {
                    return _combineAllButtonLabel.text;
                }
                return string.Empty;
            }
            set
            {
                if (_combineAllButtonLabel != null)
                {
                    _combineAllButtonLabel.text = value;
                }
            }
        }

        /// <summary>
        /// Reached from the combine button's click and forwards it to OnCombine subscribers.
        /// </summary>
        private void OnApplyHandler()
        {
            _onCombine.Invoke();
        }

        /// <summary>
        /// Reached from the combine-all button's click and forwards it to OnCombineAll subscribers.
        /// </summary>
        private void OnBuyHandler()
        {
            _onCombineAll.Invoke();
        }
    }
}
