/*
 * Unity view for the not-enough-energy window. It exposes its text fields as string properties and
 * raises OPEN_SHOP when the shop button is clicked. The click is wired in OnEnable and unwired in
 * OnDisable, and all subscribers are dropped in OnDestroy, so the mediator's subscription survives
 * the view being hidden and shown again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class MapNotEnoughEnergyWindowView : BaseWindowView
    {
        [SerializeField] private Text _energyTitle;
        [SerializeField] private Text _energy;
        [SerializeField] private Text _timeTitle;
        [SerializeField] private Text _time;
        [SerializeField] private Text _description;
        [SerializeField] private ButtonLabel _shopButton;

        /// <summary>
        /// Holds the OPEN_SHOP subscribers. The button is wired to this single listener, so
        /// handlers can subscribe whether or not the view is enabled.
        /// </summary>
        private readonly OneListener _openShopListener = new OneListener();
        public event Action OPEN_SHOP
        {
            add { _openShopListener.Add(value); }
            remove { _openShopListener.Remove(value); }
        }

        public string EnergyTitle
        {
            get { return _energyTitle.text; }
            set { _energyTitle.text = value; }
        }

        public string Energy
        {
            get { return _energy.text; }
            set { _energy.text = value; }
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
        
        public string ShopButton
        {
            get { return _shopButton.text; }
            set { _shopButton.text = value; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            UIUtils.AddClickListener(_shopButton, _openShopListener);
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            UIUtils.RemoveClickListener(_shopButton, _openShopListener);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            _openShopListener.RemoveAll();
        }
    }
}
