/*
 * A two-button warning view with a subtitle, a description, a shield icon and a time text. Its
 * properties read and write those UI components directly. Subscribers to APPLY and CANCEL are kept
 * in OneListener objects, which are attached to the buttons only while the view is enabled and
 * emptied when it is destroyed.
 */
using System;
using Pirates.Managers;
using Pirates.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class MapPeaceTreatyWindowView : BaseWindowView
    {

        #region Events

        /// <summary>
        /// Handlers go into _applyListener, so subscribing works before the view is enabled; a
        /// click reaches them only while OnEnable's wiring is in place.
        /// </summary>
        public event Action APPLY
        {
            add { _applyListener.Add(value); }
            remove { _applyListener.Remove(value); }
        }

        public event Action CANCEL
        {
            add { _cancelListener.Add(value); }
            remove { _cancelListener.Remove(value); }
        }

        #endregion

        public string ApplyLabel
        {
            get { return _applyButton.text; }
            set { _applyButton.text = value; }
        }

        public string CancelLabel
        {
            get { return _cancelButton.text; }
            set { _cancelButton.text = value; }
        }

        public string SubTitle
        {
            set { _subTitle.text = value;}
            get { return _subTitle.text; }   
        }

        public string Description
        {
            get { return _description.text; }
            set { _description.text = value; }
        }

        /// <summary>
        /// The mediator shown never sets this; whatever sprite the _icon component already has
        /// stays in place.
        /// </summary>
        public Sprite Icon
        {
            set { _icon.sprite = value; }
            get { return _icon.sprite; }
        }

        public string TimeTitle
        {
            get { return _timeTitle.text; }
            set { _timeTitle.text = value; }
        }

        public string Time
        {
            get { return _time.text; }
            set { _time.text = value; }
        }


        #region Serialized

        [Header("INFO")]
        [SerializeField] UnityEngine.UI.Text _subTitle;
        [SerializeField] UnityEngine.UI.Text _description;

        [Header("SHIELD")]
        [SerializeField] UnityEngine.UI.ImageOverride _icon;
        [SerializeField] UnityEngine.UI.Text _timeTitle;
        [SerializeField] UnityEngine.UI.Text _time;

        [Header("BUTTONS")]
        [SerializeField] UnityEngine.UI.ButtonLabel _applyButton;
        [SerializeField] UnityEngine.UI.ButtonLabel _cancelButton;

        #endregion

        #region Private

        readonly OneListener _applyListener = new OneListener();
        readonly OneListener _cancelListener = new OneListener();

        #endregion

        #region Methods



        protected override void OnEnable()
        {
            base.OnEnable();
            _applyButton.AddClickListener(_applyListener);
            _cancelButton.AddClickListener(_cancelListener);
        }

        /// <summary>
        /// Removing the listeners on disable pairs with OnEnable, so repeated enable and disable
        /// cycles leave each button with one copy of its listener.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();
            _applyButton.RemoveClickListener(_applyListener);
            _cancelButton.RemoveClickListener(_cancelListener);
        }

        /// <summary>
        /// Subscribers are dropped before the base teardown runs, so no APPLY or CANCEL handler is
        /// left in the lists once the view is gone.
        /// </summary>
        protected override void OnDestroy()
        {
            _applyListener.RemoveAll();
            _cancelListener.RemoveAll();

            base.OnDestroy();
        }
        #endregion

    }
}
