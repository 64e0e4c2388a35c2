/*
 * View for the clothes craft popup: a state name applied through _stateMachines decides which
 * localization keys its labels and title hold, and the mediator then swaps those keys for
 * localized text. GetKeys must run before SetData, since SetData looks each current text up as a
 * key. Action button clicks reach OnBtnActionClick subscribers only while the view is enabled.
 */
using MVC.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public sealed class ClothesCraftPopUpView : LocalizedWindowView
    {
        #region Inspector properties

        [SerializeField]
        private ButtonLabel _btnClose;

        [SerializeField]
        private ButtonLabel _btnAction;
        
        [SerializeField]
        private Text _txtHeader;

        [SerializeField]
        private Text _txtCenter;

        [SerializeField]
        private StateMachines _stateMachines;

        #endregion

        #region private variables

        /// <summary>
        /// Holds the subscribers of OnBtnActionClick and is hooked to the action button's click in
        /// OnEnable.
        /// </summary>
        private readonly OneListener _OnBtnActionClickListener = new OneListener();

        #endregion

        public event Action OnBtnActionClick
        {
            add { _OnBtnActionClickListener.Add(value); }
            remove { _OnBtnActionClickListener.Remove(value); }
        }

        #region MonoBehaviour

        protected override void OnEnable()
        {
            base.OnEnable();

            // Добавляем слушатели кнопке
            UIUtils.AddClickListener(_btnAction, _OnBtnActionClickListener);
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            // Удаляем слушатели кнопке
            UIUtils.RemoveClickListener(_btnAction, _OnBtnActionClickListener);
        }

        #endregion

        public List<string> GetKeys(string state)
        {
            // Applying the state first makes the labels carry that state's keys, which are then
            // read back in this order.
            _stateMachines.Apply(state);

            var keys = new List<string>()
            {
                _btnClose.text,
                _btnAction.text,
                _txtHeader.text,
                _txtCenter.text,
                TitleLabel,
            };

            return keys;
        }

        public void SetData(Dictionary<string, string> localizedValues)
        {
            // Each label's current text is the key, so a key absent from the dictionary throws
            // KeyNotFoundException.
            _btnClose.text = localizedValues[_btnClose.text];
            _btnAction.text = localizedValues[_btnAction.text];
            _txtHeader.text = localizedValues[_txtHeader.text];
            _txtCenter.text = localizedValues[_txtCenter.text];
            TitleLabel = localizedValues[TitleLabel];
        }
    }
}
