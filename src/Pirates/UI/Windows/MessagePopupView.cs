/*
 * Popup view with a character-limited input field and placeholder, warning and send texts. It
 * tracks whether the user has edited the input since the last SetContent, forwards each edit
 * through INPUT and each send-button click through SEND. ActiveButtonSend only switches a shader
 * on the button, so whether a send is allowed is decided by the mediator's check.
 */
using System;
using Pirates.UI.Views;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Pirates.UI.Windows
{
    public class MessagePopupView : BaseWindowView
    {
        [SerializeField]
        private Text _placeholderText;
        [SerializeField]
        private InputFieldOverride _input;
        [SerializeField]
        private Text _warningText;
        [SerializeField]
        private Text _sendText;
        [SerializeField]
        private Button _sendButton;
        [SerializeField]
        private ShaderSwitcher _shaderSwitcher;

        /// <summary>
        /// Any value change of the input sets this, and SetContent resets it.
        /// </summary>
        private bool _changed;
        private bool _ignoreChange;

        private OneListener _sendListener = new OneListener();
        private OneListener<string> _inputListener = new OneListener<string>();

        public event Action SEND
        {
            add {this._sendListener.Add(value);}
            remove {this._sendListener.Remove(value);}
        }

        public event Action<string> INPUT
        {
            add {this._inputListener.Add(value);}
            remove {this._inputListener.Remove(value);}
        }
        
        public bool Changed
        {
            // When IgnoreChange is set this is always true, whatever was typed.
            get {return this._ignoreChange ? true : this._changed;}
        }
        public bool IgnoreChange
        {
            get { return this._ignoreChange; }
            set {this._ignoreChange = value;}
        }

        private void Awake()
        {
            if (this._sendButton)
            {
                // Send clicks go straight to SEND listeners, with no check of the input.
                this._sendButton.onClick.AddListener(this._sendListener.Invoke);
            }

            if (this._input)
            {
                this._input.onValueChanged.AddListener(this.InputChangedHandler);
            }
        }

        private void InputChangedHandler(string text)
        {
            this._changed = true;
            this._inputListener.Invoke(text);
        }

        public bool ActiveButtonSend
        {
            set
            {
                if (this._shaderSwitcher)
                {
                    // The value is inverted: true (active) calls Switch(false), false (inactive)
                    // calls Switch(true).
                    this._shaderSwitcher.Switch(!value);
                }
            }
        }

        /// <summary>
        /// The limit defaults to 200 characters, and the input is cleared each time.
        /// </summary>
        public void SetContent(string message, string warning, string send, int maxChar = 200)
        {
            if (this._placeholderText)
            {
                this._placeholderText.text = message;
            }
            if (this._input)
            {
                this._input.characterLimit = maxChar;
                this._input.text = string.Empty;
            }
            if (this._warningText)
            {
                this._warningText.text = warning;
            }
            if (this._sendText)
            {
                this._sendText.text = send;
            }
            
            // The flag is reset last, after the input is cleared, so a value-change event raised
            // by clearing does not leave it set.
            this._changed = false;
        }

        public string Message
        {
            // This returns the raw text; the mediator trims it before checking and sending.
            get { return this._input.text; }
        }

        public bool IsMultiLine
        {
            set
            {
                if (this._input)
                {
                    if (value)
                    {
                        // Multi-line mode uses MultiLineSubmit; single-line mode uses SingleLine.
                        this._input.lineType = InputFieldOverride.LineType.MultiLineSubmit;
                    }
                    else
                    {
                        this._input.lineType = InputFieldOverride.LineType.SingleLine;
                    }
                }
            }
        }
    }
}
