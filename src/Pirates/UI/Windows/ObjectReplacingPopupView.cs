/*
 * Shows the object-replacing popup: it fills its texts from ObjectReplaceLocalization, its icon
 * and nominal from ObjectReplaceData, and updates a countdown and progress slider whenever the
 * mediator calls UpdateTimer. Presses of the OK button are forwarded through OnConfirmClick, with
 * the listener added in Start and removed in OnDestroy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Pirates.Managers;
using Pirates.UI.Views;
using Pirates.UI.ObjectReplace.Data;
using Pirates.Utilities;

namespace Pirates.UI.Windows
{
    public class ObjectReplacingPopupView : BaseWindowView
    {
        [SerializeField]
        private Text _description;
        [SerializeField]
        private Text _question;
        [SerializeField]
        private Text _buttonText;
        [SerializeField]
        private ImageOverride _icon;
        [SerializeField]
        private Text _nominal;
        [SerializeField]
        private Text _timer;
        [SerializeField]
        private Slider _slider;

        [SerializeField]
        private Button _okButton;

        private ObjectReplaceData _data;

        public event Action OnConfirmClick;

        /// <summary>
        /// Each text field is filled only if it is assigned, and a null argument leaves all texts
        /// unchanged.
        /// </summary>
        public void SetLocalization(ObjectReplaceLocalization data)
        {
            if(data == null)
            {
                return;
            }

            if(_title)
            {
                _title.text = data.Title;
            }

            if (_description)
            {
                _description.text = data.Description;
            }

            if (_question)
            {
                _question.text = data.Question;
            }

            if (_buttonText)
            {
                _buttonText.text = data.ButtonText;
            }
        }

        /// <summary>
        /// Keeps the data so UpdateTimer can read the active boost. A null argument keeps whatever
        /// was stored before.
        /// </summary>
        public void SetData(ObjectReplaceData data)
        {
            if(data == null)
            {
                return;
            }

            _data = data;

            if(_icon)
            {
                _icon.SetSprite(data.Icon);
            }

            if(_nominal)
            {
                _nominal.text = data.Nominal;
            }
        }

        /// <summary>
        /// The slider follows ActiveBoost.Progress only when data with an active boost has been
        /// set. The timer text is updated on every call.
        /// </summary>
        public void UpdateTimer(string timeFormatted)
        {
            if(_slider && _data != null && _data.ActiveBoost != null)
            {
                _slider.value = _data.ActiveBoost.Progress;
            }

            if (_timer)
            {
                _timer.text = timeFormatted;
            }
        }

        public void OnConfirmButtonClick()
        {
            if(OnConfirmClick != null)
            {
                OnConfirmClick();
            }
        }

        private void Start()
        {
            if(_okButton)
            {
                _okButton.onClick.AddListener(OnConfirmButtonClick);
            }
        }

        private void OnDestroy()
        {
            if(_okButton)
            {
                _okButton.onClick.RemoveListener(OnConfirmButtonClick);
            }
        }
    }
}
