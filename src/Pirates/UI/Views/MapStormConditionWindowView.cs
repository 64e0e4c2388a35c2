/*
 * Unity view for the storm conditions window. It has a subtitle and three fixed condition rows,
 * each a text plus a SpriteToggle, exposed as numbered properties. MapStormConditionWindowMediator
 * sets all of them in ShowStart, one row for each of the first three conditions it receives.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Pirates.UI.Views
{
    public class MapStormConditionWindowView : BaseWindowView
    {
        [SerializeField]
        private Text _subTitle;
        
        [SerializeField]
        private Text _conditionTitle1;

        [SerializeField]
        private Text _conditionTitle2;

        [SerializeField]
        private Text _conditionTitle3;

        /// <summary>
        /// Each toggle shows whether the condition with the same number is met. The numbered
        /// properties below map one to one onto these fields.
        /// </summary>
        [SerializeField]
        private SpriteToggle _conditionToggle1;

        [SerializeField]
        private SpriteToggle _conditionToggle2;

        [SerializeField]
        private SpriteToggle _conditionToggle3;
        
        public MapStormConditionWindowView()
        {   
        }

        public string SubTitle
        {
            get { return _subTitle.text; }
            set { _subTitle.text = value; }
        }

        public string ConditionTitle1
        {
            get { return _conditionTitle1.text; }
            set { _conditionTitle1.text = value; }
        }

        public string ConditionTitle2
        {
            get { return _conditionTitle2.text; }
            set { _conditionTitle2.text = value; }
        }

        public string ConditionTitle3
        {
            get { return _conditionTitle3.text; }
            set { _conditionTitle3.text = value; }
        }

        public bool IsConditionToggled1
        {
            set { _conditionToggle1.toggled = value; }
            get { return _conditionToggle1.toggled; }
        }
        
        public bool IsConditionToggled2
        {
            set { _conditionToggle2.toggled = value; }
            get { return _conditionToggle2.toggled; }
        }
        
        public bool IsConditionToggled3
        {
            set { _conditionToggle3.toggled = value; }
            get { return _conditionToggle3.toggled; }
        }

        /// <summary>
        /// These lifecycle overrides only forward to the base class; the view holds no
        /// subscriptions of its own.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
    }
}
