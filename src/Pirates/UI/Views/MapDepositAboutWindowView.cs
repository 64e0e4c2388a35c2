/*
 * Deposit info window view. The mediator writes its four text blocks and close label through plain
 * properties. Clicks on the close button reach CLOSE subscribers through a listener hooked to the
 * button while the view is enabled.
 */
#region

using UnityEngine;
using UnityEngine.UI;
#endregion

namespace Pirates.UI.Views
{
    public class MapDepositAboutWindowView : BaseWindowView
    {
        #region Variables Inspector

        [SerializeField] private Text _description;
        [SerializeField] private Text _subTitle;
        [SerializeField] private Text _topInfo;
        [SerializeField] private Text _bottomInfo;
        [SerializeField] private ButtonLabel _close;

        #endregion

        #region Variables

        private readonly OneListener _closeListener = new OneListener();
        
        #endregion
        
        #region Unity

        public event System.Action CLOSE
        {
            add { _closeListener.Add(value); }
            remove { _closeListener.Remove(value); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// These properties write straight to the widgets with no null check, so every serialized
        /// field must be assigned in the inspector.
        /// </summary>
        public string Description
        {
            get { return _description.text; }
            set { _description.text = value; }
        }

        public string SubTitle
        {
            get { return _subTitle.text; }
            set { _subTitle.text = value; }
        }

        public string TopInfo
        {
            get { return _topInfo.text; }
            set { _topInfo.text = value; }
        }

        public string BottomInfo
        {
            get { return _bottomInfo.text; }
            set { _bottomInfo.text = value; }
        }

        public string ButtonClose
        {
            get { return _close.text; }
            set { _close.text = value; }
        }

        #endregion

        /// <summary>
        /// Hooked on enable and unhooked on disable, so a hidden window ignores close clicks but
        /// keeps the subscribers held by the listener.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            UIUtils.AddClickListener(_close, _closeListener);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            UIUtils.RemoveClickListener(_close, _closeListener);
        }
    }
}
