/*
 * One cause row, showing an icon, a message and a button. When the button is pressed, the row
 * reports its stored ValidationResult through CAUSE_CLICK.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Pirates.Managers;

namespace Pirates.UI.Views
{
    public class InfoUpgradeCauseItemView : MonoBehaviour
    {
        [SerializeField]
        private ImageOverride _causeIcon;
        [SerializeField]
        private Button _moveToButton;
        [SerializeField]
        private Text _moveToButtonText;
        [SerializeField]
        private Text _causeText;
        private ValidationResult _validationResult;

        readonly OneListener<ValidationResult> _onCauseClick = new OneListener<ValidationResult>();

        public event Action<ValidationResult> CAUSE_CLICK {
            add { _onCauseClick.Add(value); }
            remove { _onCauseClick.Remove(value); }
        }

        internal Button MoveToButton {
            get {
                return _moveToButton;
            }
        }

        /// <summary>
        /// Each call adds another click listener, so calling it twice on one row would invoke the
        /// relay twice per press. The cause container calls it only on rows it has just
        /// instantiated.
        /// </summary>
        public void Initialize()
        {
            _moveToButton.onClick.AddListener(OnClick);
        }

        /// <summary>
        /// Each fill also resets the button scale to one and replaces the result that later clicks
        /// report, so a reused row never reports its previous cause.
        /// </summary>
        public void SetData(AsyncSprite causeIcon, string causeText, string buttonText, ValidationResult validationResult)
        {
            AsyncImageUtils.SetSprite(_causeIcon, causeIcon);
            _moveToButton.transform.localScale = Vector3.one;
            _causeText.text = causeText;
            _validationResult = validationResult;
            _moveToButtonText.text = buttonText;
        }

        private void OnClick()
        {
            _onCauseClick.Invoke(_validationResult);
        }
    }
}
