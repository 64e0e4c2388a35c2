/*
 * Fills a popup with one item view per model, reusing instances from a component pool, and relays
 * every item click through its own ON_ELEMENT_CLICK. SetData first returns all instances to the
 * pool. It then takes one view per element, links that view's click to this popup's listener, and
 * assigns the model. Any pooled instances left unused are hidden afterward.
 */
using Pirates.UI.Models;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using Utilities;

namespace Pirates.UI.Views
{
	/// <summary>
	/// Отображает вид выбора типа и уровня острова
    /// </summary>
	public sealed class MapChooseIslandTypePopupView : LocalizedWindowView
    {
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

        #region Serealized Variables

        [UnityEngine.SerializeField] private ComponentPoolFactory _elementsPoolFactory;

        #endregion

        public override IEnumerable<ALocalizedField> LocalizedFields
        {
            // Passing true also finds fields on inactive children, such as hidden list items.
            get { return GetComponentsInChildren<ALocalizedField>(true); }
        }

        #region Public Methods

        public void SetData(IEnumerable<MapChooseIslandItemModel> elements)
	    {
	        _elementsPoolFactory.PutInstancesToPool();

	        foreach (var element in elements)
	        {
	            var elementView = _elementsPoolFactory.Get<MapChooseIslandTypeItemView>();
                // Outside code subscribes to this popup once, not to each item view.
                elementView.ON_ELEMENT_CLICK += _onElementClickListener.Invoke;
                elementView.Model = element;
	        }

            // Hides pooled instances that this call did not reuse, for example when the new list
            // is shorter.
            _elementsPoolFactory.HideUnusedInstances();
	    }

        #endregion
    }
}
