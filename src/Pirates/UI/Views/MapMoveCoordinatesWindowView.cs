/*
 * Collects a target point typed into two fields and reports it through NAVIGATE_TO, parsed at
 * click time from the x and y texts. It keeps an error flag and switches five state machines
 * between "normal" and "error": one for the subtitle and a text and border pair per axis. OnEnable
 * blanks the inputs and texts and binds the buttons; OnDisable unbinds them.
 */
namespace Pirates.UI.Views
{
    using System;
    using System.Globalization;
    using MVC.Unity;
    using UI;
    using UnityEngine;
    using UnityEngine.UI;

    public class MapMoveCoordinatesWindowView : BaseWindowView
    {
        [Header("BUTTONS")]
        [SerializeField]
        private ButtonLabel _navigateButton;

        [SerializeField]
        private ButtonLabel _cancelButton;

        [SerializeField]
        [Header("TEXT")]
        private Text _x;

        [SerializeField]
        private Text _y;

        [Header("INPUT")]
        [SerializeField]
        private InputField _inputX;

        [SerializeField]
        private InputField _inputY;

        [Header("TITLES")]
        [SerializeField]
        private Text _subTitle;

        [SerializeField]
        [Header("STATE MACHINES")]
        private StateMachine _subTitleStateMachine;

        [SerializeField]
        private StateMachine _xStateMachine;

        [SerializeField]
        private StateMachine _xBorderStateMachine;

        [SerializeField]
        private StateMachine _yStateMachine;

        [SerializeField]
        private StateMachine _yBorderStateMachine;

        /// <summary>
        /// Tracks only the subtitle's error look; SetErrorX and SetErrorY do not set it, so
        /// SetError must come first or SetNormal will skip the per-axis reset.
        /// </summary>
        private bool _errorState;

        private readonly OneListener<Point> _navigateToListener = new OneListener<Point>();

        private readonly OneListener _cancelListener = new OneListener();

        public event Action<Point> NAVIGATE_TO
        {
            add { _navigateToListener.Add(value); }
            remove { _navigateToListener.Remove(value); }
        }

        public event Action CANCEL
        {
            add { _cancelListener.Add(value); }
            remove { _cancelListener.Remove(value); }
        }

        public string MoveLabel
        {
            get { return _navigateButton.text; }
            set { _navigateButton.text = value; }
        }

        public string CancelLabel
        {
            get { return _cancelButton.text; }
            set { _cancelButton.text = value; }
        }

        public string SubTitle
        {
            get { return _subTitle.text; }
            set { _subTitle.text = value; }
        }

        /// <summary>
        /// Parses the displayed texts, not the input fields, with invariant culture; a failed parse
        /// leaves 0, so an empty field reads as 0 and only IsEmptyX or IsEmptyY tells it apart.
        /// Example: "42" gives 42.
        /// </summary>
        public Point Coords
        {
            get
            {
                int x;
                int.TryParse(_x.text, NumberStyles.Any, CultureInfo.InvariantCulture, out x);
                int y;
                int.TryParse(_y.text, NumberStyles.Any, CultureInfo.InvariantCulture, out y);
                return new Point(x, y);
            }
        }

        public bool IsEmptyX
        {
            get { return string.IsNullOrEmpty(_x.text); }
        }

        public bool IsEmptyY
        {
            get { return string.IsNullOrEmpty(_y.text); }
        }

        public bool IsErrorState
        {
            get { return _errorState; }
        }

        /// <summary>
        /// Does nothing unless the flag is set; when set, it resets all five machines, including
        /// the per-axis marks.
        /// </summary>
        public void SetNormal()
        {
            if (_errorState)
            {
                _errorState = false;
                _subTitleStateMachine.ApplyState("normal");
                _xStateMachine.ApplyState("normal");
                _xBorderStateMachine.ApplyState("normal");
                _yStateMachine.ApplyState("normal");
                _yBorderStateMachine.ApplyState("normal");
            }
        }

        /// <summary>
        /// The flag guard stops repeated errors from reapplying the subtitle state.
        /// </summary>
        public void SetError()
        {
            if (!_errorState)
            {
                _errorState = true;
                _subTitleStateMachine.ApplyState("error");
            }
        }

        public void SetErrorX()
        {
            _xStateMachine.ApplyState("error");
            _xBorderStateMachine.ApplyState("error");
        }

        public void SetErrorY()
        {
            _yStateMachine.ApplyState("error");
            _yBorderStateMachine.ApplyState("error");
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Unity's object check is false for an unassigned or destroyed button; the cancel
            // removal matches because both delegates name the same listener instance and method.
            if (_navigateButton)
            {
                _navigateButton.onClick.RemoveListener(OnClickNavigate);
            }

            if (_cancelButton)
            {
                _cancelButton.onClick.RemoveListener(_cancelListener.Invoke);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Blanking the inputs and texts starts each showing with Coords at 0,0 and both
            // IsEmpty checks true until the player types.
            _inputX.text = string.Empty;
            _inputY.text = string.Empty;
            _x.text      = string.Empty;
            _y.text      = string.Empty;
            if (_navigateButton)
            {
                _navigateButton.onClick.AddListener(OnClickNavigate);
            }
            if (_cancelButton)
            {
                _cancelButton.onClick.AddListener(_cancelListener.Invoke);
            }
        }

        private void OnClickNavigate()
        {
            // Coords is read here, so the point reflects the texts at the moment of the click.
            _navigateToListener.Invoke(Coords);
        }
    }
}
