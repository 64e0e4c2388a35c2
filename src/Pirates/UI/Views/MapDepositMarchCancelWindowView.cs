/*
 * March cancel window view. The mediator sets its labels, and on each tick the remaining time and
 * progress bar. The cancel button reaches CANCEL subscribers through a listener hooked while the
 * view is enabled.
 */
#region

using UnityEngine.UI;

#endregion

namespace Pirates.UI.Views
{
    public class MapDepositMarchCancelWindowView : BaseWindowView
    {
        #region Variables Inspector

        [UnityEngine.SerializeField] private Text _subTitle;
        [UnityEngine.SerializeField] private Text _timeTitle;
        [UnityEngine.SerializeField] private Text _time;
        [UnityEngine.SerializeField] private Slider _progress;
        [UnityEngine.SerializeField] private Text _description;
        [UnityEngine.SerializeField] private ButtonLabel _cancelButton;

        #endregion

        #region Variables

        private readonly OneListener _cancelListener = new OneListener();

        #endregion

        #region Unity

        public event System.Action CANCEL
        {
            add { _cancelListener.Add(value); }
            remove { _cancelListener.Remove(value); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The setters have no guard: each serialized field must be assigned, or the first write
        /// throws.
        /// </summary>
        public string SubTitle
        {
            get { return _subTitle.text; }
            set { _subTitle.text = value; }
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

        public string Description
        {
            get { return _description.text; }
            set { _description.text = value; }
        }

        public string CancelButton
        {
            get { return _cancelButton.text; }
            set { _cancelButton.text = value; }
        }

        /// <summary>
        /// Writes straight to the Slider, which clamps the value to its own min and max. The
        /// mediator's Percent must therefore use the same range for the bar to fill correctly.
        /// </summary>
        public float Progress
        {
            get { return _progress.value; }
            set { _progress.value = value; }
        }

        #endregion

        protected override void OnEnable()
        {
            base.OnEnable();
            UIUtils.AddClickListener(_cancelButton, _cancelListener);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            UIUtils.RemoveClickListener(_cancelButton, _cancelListener);
        }
        
        /// <summary>
        /// Unlike disabling, destruction also clears the listener's subscribers, so a destroyed
        /// view does not keep the mediator's handler.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            _cancelListener.RemoveAll();            
        }
    }
}
