/*
 * Unity view for the archipelago search popup. It raises APPLY with the input field text at click
 * time, CANCEL on the cancel button, and INPUT_CHANGE on every edit. It tracks an error flag and
 * only applies the "error" and "normal" state machine states when the flag changes.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using MVC.Unity;

namespace Pirates.UI.Views
{
    public class MapSearchArchipelagoPopupWindowView : BaseWindowView
    {
        [SerializeField] 
        private ButtonLabel _applyButton;

        [SerializeField] 
        private ButtonLabel _cancelButton;

        [SerializeField] 
        private Text _input;

        [SerializeField] 
        private InputFieldOverride _inputField;

        [SerializeField] 
        private Text _description;

        [SerializeField] 
        private StateMachines _stateMachines;

        /// <summary>
        /// Starts false. Because OnEnable calls SetNormal, a popup disabled while in error comes
        /// back in the normal state.
        /// </summary>
        private bool _errorState;

        private readonly OneListener<string> _applyListener = new OneListener<string>();
        private readonly OneListener _cancelListener = new OneListener();
        private readonly OneListener<string> _inputChangeListener = new OneListener<string>();

        public MapSearchArchipelagoPopupWindowView()
        {
        }

        public event Action<string> APPLY
        {
            add { _applyListener.Add(value); }
            remove { _applyListener.Remove(value); }
        }

        public event Action CANCEL
        {
            add { _cancelListener.Add(value); }
            remove { _cancelListener.Remove(value); }
        }

        public event Action<string> INPUT_CHANGE
        {
            add { _inputChangeListener.Add(value); }
            remove { _inputChangeListener.Remove(value); }
        }
        
        /// <summary>
        /// Unity's implicit bool check on _inputField is false for an unassigned or destroyed
        /// object, so the value-change hook is skipped then.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();
            UIUtils.RemoveClickListener(_cancelButton, _cancelListener);
            UIUtils.RemoveClickListener(_applyButton, OnClickApply );
            if (_inputField)
            {
                _inputField.onValueChanged.RemoveListener(OnInputChange);
            }
            
        }
        protected override void OnEnable()
        {
            base.OnEnable();
            UIUtils.AddClickListener(_cancelButton, _cancelListener);
            UIUtils.AddClickListener(_applyButton, OnClickApply);
            if (_inputField)
            {
                _inputField.onValueChanged.AddListener(OnInputChange);
            }
            SetNormal();
        }

        /// <summary>
        /// Forwards the raw field text on every edit, with no parsing.
        /// </summary>
        private void OnInputChange(string value)
        {
            _inputChangeListener.Invoke(value);
        }
        
        /// <summary>
        /// Reads the input field text at click time and passes it to APPLY handlers.
        /// </summary>
        private void OnClickApply()
        {
            _applyListener.Invoke(_inputField.text);
        }

        /// <summary>
        /// Parses the same way as the mediator's Parse and returns 0 for text that is not a number.
        /// </summary>
        public int ServerId
        {
            get
            {
                int id = 0;
                int.TryParse(
                    s: _inputField.text,
                    style: NumberStyles.Any,
                    provider: CultureInfo.InvariantCulture,
                    result: out id
                );
                return id;
            }
        }

        public string ApplyText
        {
            get { return _applyButton.text; }
            set { _applyButton.text = value; }
        }

        public string CancelText
        {
            get { return _cancelButton.text; }
            set { _cancelButton.text = value; }
        }

        /// <summary>
        /// The description text is optional; nothing happens when it is unassigned.
        /// </summary>
        public void SetDescription(string value)
        {   
            if (_description)
            {
                _description.text = value;
            }
        }

        public bool IsErrorState
        {
            get { return _errorState; }
        }
        
        /// <summary>
        /// Calling it again while already in error does not re-apply the "error" state.
        /// </summary>
        public void SetError()
        {
            if (_errorState)
            {
                return;
            }
            _errorState = true;

            _stateMachines.Apply("error");
        }
        
        /// <summary>
        /// Only applies "normal" when leaving the error state.
        /// </summary>
        public void SetNormal()
        {
            if (!_errorState)
            {
                return;
            }
            _errorState = false;

            _stateMachines.Apply("normal");
        }
    }
}
