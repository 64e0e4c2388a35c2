/*
 * Base view component for a window. It turns clicks on its close, back and background buttons into
 * two events, CLOSE_BUTTON_CLICK and BACK_BUTTON_CLICK, that a mediator subscribes to. Click
 * listeners are attached in OnEnable and removed in OnDisable. Hide deactivates the object, so it
 * also stops click handling until Show.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public abstract class BaseWindowView : MonoBehaviour
    {
        [SerializeField] protected Button _closeButton;
        [SerializeField] protected Button _backButton;
        [SerializeField] protected Button _backgroundButton;
        [SerializeField] protected Text _title;

        private readonly OneListener _onCloseButtonClick = new OneListener();
        private readonly OneListener _onBackButtonClick = new OneListener();

        public event Action CLOSE_BUTTON_CLICK
        {
            add { _onCloseButtonClick.Add(value); }
            remove { _onCloseButtonClick.Remove(value); }
        }

        public event Action BACK_BUTTON_CLICK
        {
            add { _onBackButtonClick.Add(value); }
            remove { _onBackButtonClick.Remove(value); }
        }

        /// <summary>
        /// Reading or writing the title never throws: any exception, such as one from an unassigned
        /// text field, is logged, and the getter then returns an empty string.
        /// </summary>
        public string TitleLabel
        {
            get
            {
                try
                {
                    return _title.text;
                }
                catch (Exception e)
                {
                    Common.Utilities.Logger.LogException(e);
                    return string.Empty;
                }
            }
            set
            {
                try
                {
                    _title.text = value;
                }
                catch (Exception e)
                {
                    Common.Utilities.Logger.LogException(e);
                }
            }
        }

        public bool BackButtonEnabled
        {
            // Uses activeSelf, so the result reflects the button's own flag even when a parent is
            // inactive. With no back button, the getter returns false and the setter does nothing.
            get { return _backButton != null && _backButton.gameObject.activeSelf; }
            set
            {
                if (_backButton != null)
                {
                    _backButton.gameObject.SetActive(value);
                }
            }
        }

        protected virtual void OnEnable()
        {
            UIUtils.AddClickListener(_closeButton, OnCloseBtnHandler);
            UIUtils.AddClickListener(_backButton, OnBackButtonHandler);
            // The background button raises the back event, the same as the back button.
            UIUtils.AddClickListener(_backgroundButton, OnBackButtonHandler);
        }

        protected virtual void OnDisable()
        {
            UIUtils.RemoveClickListener(_closeButton, OnCloseBtnHandler);
            UIUtils.RemoveClickListener(_backButton, OnBackButtonHandler);
            UIUtils.RemoveClickListener(_backgroundButton, OnBackButtonHandler);
        }

        protected virtual void OnDestroy()
        {
            // Clears both events so that no subscriber remains once the view is destroyed.
            _onCloseButtonClick.RemoveAll();
            _onBackButtonClick.RemoveAll();
        }

        protected virtual void OnCloseBtnHandler()
        {
            _onCloseButtonClick.Invoke();
        }

        protected virtual void OnBackButtonHandler()
        {
            _onBackButtonClick.Invoke();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }
    }
}
