/*
 * Shows one selectable entry in the island type or level list: it displays the model's name and
 * selected state, and reports button clicks to subscribers along with its current model. The click
 * handler is attached to the button when the view is enabled and removed when it is disabled, so
 * clicks are reported only while the view is active.
 */
using UnityEngine;
using Pirates.UI.Models;
using System;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
	/// <summary>
	/// Отображает информацию о типе/уровне острова
	/// </summary>
	public sealed class MapChooseIslandTypeItemView : Core.BehaviourWithModel<MapChooseIslandItemModel>
    {
        [SerializeField] private Text _txtName;
        [SerializeField] private Toggle _tglSelected;
        [SerializeField] private Button _btnSelected;
        
        /// <summary>
        /// Subscribers are kept in _onElementClickListener rather than a plain delegate field.
        /// </summary>
        public event Action<MapChooseIslandItemModel> ON_ELEMENT_CLICK
        {
            add
            {
                _onElementClickListener.Add(value);
            }
            remove
            {
                _onElementClickListener.Remove(value);
            }
        }
        private readonly OneListener<MapChooseIslandItemModel> _onElementClickListener = 
            new OneListener<MapChooseIslandItemModel>();
        
        #region Overrides

        protected override void OnEnable()
        {
            base.OnEnable();
            
            _btnSelected.onClick.AddListener(OnBtnSelectedClick);
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            // RemoveAllListeners clears every onClick listener on the button, so re-enabling
            // attaches OnBtnSelectedClick exactly once.
            _btnSelected.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// Runs when a model is assigned, copying its name and selection into the UI.
        /// </summary>
        protected override void OnModelChanged(MapChooseIslandItemModel model)
        {
            _txtName.text   = model.Name;
            _tglSelected.isOn = model.IsSelected;
        }
        #endregion

        #region Private Methods

        private void OnBtnSelectedClick()
        {
            // Passes the current Model so a handler can tell which entry was clicked.
            _onElementClickListener.SafeInvoke(Model);
        }

        #endregion
    }
}
