/*
 * Popup window view that shows the viewed player's header, with avatar, name, archipelago, clan
 * and rank, above a pooled list of menu entries. SetData is the only way content arrives. Clicks
 * from each pooled PlayerMenuPopupElementView are forwarded through ElementClickEvent, and the
 * info button's clicks through PlayerInfoClickEvent, both handled by PlayerMenuPopupMediator.
 * Button listeners are attached in OnEnable and detached in OnDisable.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using Core;
using Utilities;

using Pirates.UI.Model;
using Pirates.UI.Models;

namespace Pirates.UI.Views
{
    public sealed class PlayerMenuPopupView : LocalizedWindowView
    {
        #region SERIALIZED_MEMBERS

        [SerializeField]
        private AvatarNameView _playerAvatarName;

        [SerializeField]
        private Text _txtArchipelago;

        [SerializeField]
        private Text _clanName;

        [SerializeField]
        private Text _clanRankName;

        [SerializeField]
        private Button _btnInfo;

        /// <summary>
        /// Supplies the entry views; SetData returns all of them to the pool before taking one per
        /// model.
        /// </summary>
        [SerializeField]
        private ComponentPoolFactory _infoElementsPoolFactory;

        [SerializeField]
        private Button _bottomCloseButton;

        #endregion

        private readonly OneListener<PlayerMenuPopupElementModel> _elementClickEventListener = new OneListener<PlayerMenuPopupElementModel>();
        private readonly OneListener _playerInfoClickEventListener = new OneListener();

        public event System.Action<PlayerMenuPopupElementModel> ElementClickEvent
        {
            add
            {
                _elementClickEventListener.Add(value);
            }
            remove
            {
                _elementClickEventListener.Remove(value);
            }
        }

        public event System.Action PlayerInfoClickEvent
        {
            add
            {
                _playerInfoClickEventListener.Add(value);
            }
            remove
            {
                _playerInfoClickEventListener.Remove(value);
            }
        }

        #region MonoBehaviour

        protected override void OnEnable()
        {
            base.OnEnable();

            UIUtils.AddClickListener(_btnInfo, _playerInfoClickEventListener);
            UIUtils.AddClickListener(_bottomCloseButton, OnCloseBtnHandler);
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            UIUtils.RemoveClickListener(_btnInfo, _playerInfoClickEventListener);
            UIUtils.RemoveClickListener(_bottomCloseButton, OnCloseBtnHandler);
        }

        #endregion
        
        #region LocalizedView

        public override IEnumerable<ALocalizedField> LocalizedFields
        {
            get
            {
                // Passing true includes inactive children, so fields under hidden parents such as
                // the rank row are still localized.
                return GetComponentsInChildren<ALocalizedField>(true);
            }
        }

        #endregion

        public void SetData(PlayerMenuPopupModel model)
        {
            _playerAvatarName.Model = model.Player;
            _txtArchipelago.text = model.Archipelago;
            _clanName.text = model.ClanName;
            _clanRankName.text = model.ClanRank;
            // Hides the whole rank row, the label's parent, when the rank text is null or empty.
            _clanRankName.transform.parent.gameObject.SetActive(!string.IsNullOrEmpty(model.ClanRank));

            _infoElementsPoolFactory.ReleaseAllInstances();
            // One pooled view is taken per element model, in the model list's order.
            foreach (var elementModel in model.Elements)
            {
                var instance = _infoElementsPoolFactory.Get<PlayerMenuPopupElementView>();
                instance.ClickEvent += OnElementClickEvent;
                instance.Model = elementModel;
            }
        }

        private void OnElementClickEvent(PlayerMenuPopupElementModel element)
        {
            _elementClickEventListener.Invoke(element);
        }
    }
}
