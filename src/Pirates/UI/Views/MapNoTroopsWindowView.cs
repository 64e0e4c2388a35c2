/*
 * Displays a warning with a subtitle, a description and one button whose clicks reach NAVIGATE
 * subscribers through a OneListener. The button is bound on enable and unbound on disable, and
 * OnDestroy drops every subscriber.
 */
namespace Pirates.UI.Views
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class MapNoTroopsWindowView : BaseWindowView
    {
        [SerializeField]
        private Text _subTitle; 
        
        [SerializeField]
        private Text _description;
        
        [SerializeField]
        private ButtonLabel _navigate;

        private readonly OneListener _navigateListener = new OneListener();

        public event Action NAVIGATE
        {
            add { _navigateListener.Add(value); }
            remove { _navigateListener.Remove(value); }
        }

        public string SubTitle
        {
            get { return _subTitle.text; }
            set { _subTitle.text = value; }
        }

        public string Description
        {
            get { return _description.text; }
            set { _description.text = value; }
        }

        public string ButtonLabel
        {
            get { return _navigate.text; }
            set { _navigate.text = value; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            UIUtils.AddClickListener(_navigate, _navigateListener);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            UIUtils.RemoveClickListener(_navigate, _navigateListener);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Unlike OnDisable, which only unbinds the button, this clears all NAVIGATE handlers
            // so none outlive the view.
            _navigateListener.RemoveAll();
        }
    }
}
