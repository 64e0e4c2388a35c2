/*
 * View of the storm start-time window: it exposes the subtitle and button texts, a row of toggle
 * placeholders, and SELECT and CANCEL events. The event accessors forward to OneListener objects,
 * which are bound to the buttons while the view is enabled and emptied when it is destroyed.
 * Selected reports the index of the first toggle that is on.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class MapStormSelectTimeWindowView : BaseWindowView 
    {
        [SerializeField] private Text _subTitle;
        [SerializeField] private ButtonLabel _selectButton;
        [SerializeField] private ButtonLabel _cancelButton;
        [SerializeField] private MapStormSelectTimePlaceholderView[] _toggles;
        
        /// <summary>
        /// These listeners are separate from the buttons, so subscribers stay attached across
        /// disable and enable, and only OnDestroy removes them.
        /// </summary>
        private readonly OneListener _selectListener = new OneListener();
        private readonly OneListener _cancelListener = new OneListener();
        
        public event Action SELECT
        {
            add { this._selectListener.Add(value); }
            remove { this._selectListener.Remove(value); }
        }
        
        public event Action CANCEL
        {
            add { this._cancelListener.Add(value); }
            remove { this._cancelListener.Remove(value); }
        }
        
        public string SubTitle
        {
            get { return _subTitle.text; }
            set { _subTitle.text = value; }
        }

        public string SelectButton
        {
            get { return _selectButton.text; }
            set { _selectButton.text = value; }
        }
        
        public string CancelButton
        {
            get { return _cancelButton.text; }
            set { _cancelButton.text = value; }
        }
        
        /// <summary>
        /// Needs at least one toggle in the array.
        /// </summary>
        public void SelectFirst ()
        {
            _toggles[0].Selected = true;
        }
        
        public void SetPlaceholderLabels (string[] labels)
        {
            // Labels are written by index, so they must not outnumber the toggles; any toggles
            // beyond the labels keep their current text.
            for (int i = 0; i < labels.Length; ++i)
            {
                _toggles[i].Label = labels[i];
            }
        }
        
        public int Selected
        {
            get
            {
                // Returns the first toggle that is on, for example 2 when only the third is on, or
                // -1 when none is.
                return Array.FindIndex(_toggles, s => s.Selected);
            }
        }
        
        protected override void OnEnable ()
        {
            base.OnEnable();
            
            // The listeners are bound on enable and unbound on disable, so clicks reach
            // subscribers only while the view is active.
            this._selectButton.AddClickListener(this._selectListener);
            this._cancelButton.AddClickListener(this._cancelListener);
        }

        protected override void OnDisable ()
        {
            base.OnDisable();

            this._selectButton.RemoveClickListener(this._selectListener);
            this._cancelButton.RemoveClickListener(this._cancelListener);
        }

        protected override void OnDestroy ()
        {
            base.OnDestroy();
            
            this._selectListener.RemoveAll();
            this._cancelListener.RemoveAll();
        }
    }
}
