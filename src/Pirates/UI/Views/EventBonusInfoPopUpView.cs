/*
 * Pop-up view for one event. Applying a model fills the icon, the name, both descriptions and the
 * action button, while each model change rewrites only the remaining-time label. The action button
 * is optional; when present, its parent is hidden for an empty action name, and a click raises
 * EVENT_ACTION_CLICK with the model's event type. The return button is wired on enable and cleared
 * on disable.
 */
using Core;
using System;
using System.Collections.Generic;
using Pirates.UI.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public sealed class EventBonusInfoPopUpView : LocalizedWindowViewWithModel<EventItemModel>
    {
        [SerializeField]
        private ImageOverride _imgIcon;

        [SerializeField]
        private Text _txtName;

        [SerializeField]
        private Text _txtDescription;

        [SerializeField]
        private Text _txtDescription1;

        [SerializeField]
        private Text _txtTime;

        [SerializeField]
        private ButtonBehaviour _btnReturn;

        [SerializeField]
        private ButtonLabel _btnAction;

        private readonly OneListener<EventItemType> _eventActionClickListener = new OneListener<EventItemType>();

        public event Action<EventItemType> EVENT_ACTION_CLICK
        {
            add { _eventActionClickListener.Add(value); }
            remove { _eventActionClickListener.Remove(value); }
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            _btnReturn.onClick.AddListener (OnCloseBtnHandler);
            // The action button may be unassigned, so it is wired only when present; the same
            // holds for the name text below.
            if (null != _btnAction) { _btnAction.AddClickListener(OnBtnActionClicked); }
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            // RemoveAllListeners clears every click listener on the return button, not just the
            // one added in OnEnable.
            _btnReturn.onClick.RemoveAllListeners();
            if (null != _btnAction) { _btnAction.RemoveClickListener(OnBtnActionClicked); }
        }

        public override IEnumerable<ALocalizedField> LocalizedFields
        {
            // Passing true also returns fields on inactive children.
            get { return GetComponentsInChildren<ALocalizedField>(true); }
        }

        protected override void OnApplyModel(EventItemModel model)
        {
            base.OnApplyModel(model);

            if (null == model)
                return;

            _imgIcon.SetSprite(model.Icon);
            if (null != _txtName) { _txtName.text = model.Name; }
            _txtDescription.text = model.Description;
            _txtDescription1.text = model.Description1;
            if (null != _btnAction)
            {
                _btnAction.text = model.ActionName;
                // The button's parent is toggled, so its whole container disappears when the event
                // has no action.
                _btnAction.transform.parent.gameObject.SetActive(!string.IsNullOrEmpty(model.ActionName));
            }
        }

        protected override void OnModelChanged(EventItemModel model)
        {
            _txtTime.text = model.LabelRemainingTime;
        }

        public void OnBtnActionClicked()
        {
            // Sends the type of the model shown now; a None type reaches the mediator, which
            // leaves the pop-up open.
            _eventActionClickListener.SafeInvoke(Model.Type);
        }
    }
}
