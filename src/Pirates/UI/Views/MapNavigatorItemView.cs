/*
 * Base views for one row of the map navigator table. The non-generic class exposes the row as a
 * table cell and carries the localization callback and the two click events. The generic class
 * fills the shared fields and a pooled list of march items, then hands the typed model to the
 * abstract OnModelChanged(T). Clicks go through a button-to-action map that subclasses extend:
 * OnEnable subscribes every key, OnDisable unsubscribes them, and the handler looks the clicked
 * button up in a freshly built map. Height changes are reported through CellDimensionChanged with
 * the row index.
 */
using System;
using System.Collections.Generic;
using Core;
using JetBrains.Annotations;
using Map;
using Pirates.UI.Models;
using Tacticsoft;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace Pirates.UI.Views
{
	public abstract class MapNavigatorItemView : BehaviourWithModel<MapNavigatorModel>, ILocalizeableContainer, ITableViewCell, IExtendedTableViewCell
	{
		#region Variables

		// for localizeable item
		protected System.Action<Component> _localeazableCreated;
		/// <summary>
		/// Receives each localizable component this row creates, including pooled march items. The
		/// tab view chains its own callback into it on new cells.
		/// </summary>
		public System.Action<Component> LocaleazableCreated
		{
			get { return _localeazableCreated; }
			set { _localeazableCreated = value; }
		}

		// ITableViewCell implementation
		T ITableViewCell.GetComponent<T>()
		{
			return base.GetComponent<T>();
		}
		/// <summary>
		/// These explicit ITableViewCell members, like GetComponent above, forward to the
		/// MonoBehaviour's own members.
		/// </summary>
		Transform ITableViewCell.transform
		{
			get { return base.transform; }
		}
		GameObject ITableViewCell.gameObject
		{
			get { return base.gameObject; }
		}

		[SerializeField]
		private ExtendedTableViewCellDimensionChangedEvent _cellDimensionChanged;
		public ExtendedTableViewCellDimensionChangedEvent CellDimensionChanged
		{
			get { return this._cellDimensionChanged; }
		}

		/// <summary>
		/// Row index sent with CellDimensionChanged. It is not set in this class, so whatever
		/// builds the cell must keep it current.
		/// </summary>
		public int Row
		{
			get;
			set;
		}

		/// <summary>
		/// Raised with the action and this row's model when one of the row's own buttons is
		/// clicked.
		/// </summary>
		protected readonly OneListener<MapNavigatorItemAction, MapNavigatorModel> _onButtonActionClickListener = new OneListener<MapNavigatorItemAction, MapNavigatorModel>();
		public event Action<MapNavigatorItemAction, MapNavigatorModel> ON_BUTTON_ACTION_CLICK
		{
			add { _onButtonActionClickListener.Add(value); }
			remove { _onButtonActionClickListener.Remove(value); }
		}

		/// <summary>
		/// Raised when a button inside a march item is clicked, and also carries that march's
		/// Info.Id.
		/// </summary>
		protected readonly OneListener<MapNavigatorItemAction, MapNavigatorModel, int> _onButtonMarchActionClickListener = new OneListener<MapNavigatorItemAction, MapNavigatorModel, int>();
		public event Action<MapNavigatorItemAction, MapNavigatorModel, int> ON_BUTTON_MARCH_ACTION_CLICK
		{
			add { _onButtonMarchActionClickListener.Add(value); }
			remove { _onButtonMarchActionClickListener.Remove(value); }
		}

		#endregion Variables


	}

	public abstract class MapNavigatorItemView<T> : MapNavigatorItemView where T : MapNavigatorModel
	{
		#region Serialize Fields
		[SerializeField]
		protected ImageOverride _imgIcon;
		[SerializeField]
		private Text _txtLevel;
		[SerializeField]
		private Text _txtDistance;
		[SerializeField]
		private Text _txtCoordinates;
		[SerializeField]
		protected Text _txtName;
		[SerializeField]
		private ButtonBehaviour _btnCoordinates;

		[SerializeField]
		private ComponentPoolFactory _componentPoolFactory;

		protected abstract void OnModelChanged(T model);

		#endregion Serialize Fields

		protected override void OnEnable()
		{
			base.OnEnable();

			// The map is rebuilt on each call. Subclasses must return the same buttons every time,
			// or OnDisable would unsubscribe a different set than OnEnable subscribed.
			var buttonsActionsMap = GetButtonsActionsMap();
			foreach(var button in buttonsActionsMap.Keys)
			{
				button.OnClick += OnBtnActionClick;
			}
		}

		protected override void OnDisable()
		{
			base.OnDisable();

			var buttonsActionsMap = GetButtonsActionsMap();
			foreach (var button in buttonsActionsMap.Keys)
			{
				button.OnClick -= OnBtnActionClick;
			}
		}

		/// <summary>
		/// Unity calls this when the RectTransform size changes. A positive height that differs
		/// from minHeight is copied into it and the row is reported. For example, with minHeight 0
		/// and a rect height of 140, minHeight becomes 140 and the event fires with Row; a later
		/// height of 140 does nothing.
		/// </summary>
		public void OnRectTransformDimensionsChange()
		{
			var layoutElement = GetComponent<LayoutElement>();
			var rect = GetComponent<RectTransform>().rect;

			if (layoutElement.minHeight != rect.height && rect.height > 0)
			{
				layoutElement.minHeight = rect.height;
				CellDimensionChanged.Invoke(Row);
			}
		}

		protected override void OnModelChanged(MapNavigatorModel model)
		{
			_txtCoordinates.text = model.Coords;
			_txtDistance.text = model.Distance;
			_txtLevel.text = model.LevelName;
			// Pool instances are put back before the loop and HideUnusedInstances runs after it,
			// so the march list is rebuilt on every model change.
			_componentPoolFactory.PutInstancesToPool();

			// Get is called with indices 2, 3, 4 and so on, one per march, in the order of
			// model.Marches.
			var index = 2;
			foreach(var marchesModel in model.Marches)
			{
				var marchItem = _componentPoolFactory.Get<MapNavigatorMarchItemView>(index++);
				// Each march item is passed to the localization callback before its model is set.
				_localeazableCreated.SafeInvoke(marchItem);
				marchItem.ON_BUTTON_ACTION_CLICK += OnButtonMarchActionClick;
				marchItem.Model = marchesModel;
			}

			_componentPoolFactory.HideUnusedInstances();

			// Subclass fields are filled after the marches. A model that is not T arrives there as
			// null.
			OnModelChanged(model as T);

			//We specifically recalculate the height only after the updated items
			//(otherwise the height will not be the one we think and the table will stop scrolling)
			var layoutElement = GetComponent<LayoutElement>();
			// Resetting to 0 makes the next OnRectTransformDimensionsChange see a difference from
			// any positive height, so the row is reported again.
			layoutElement.minHeight = 0;
		}

		/// <summary>
		/// The base map holds only the coordinates button, and overrides call this and add their
		/// own. A button listed twice makes Add throw.
		/// </summary>
		protected virtual Dictionary<ButtonBehaviour, MapNavigatorItemAction> GetButtonsActionsMap()
		{
			return new Dictionary<ButtonBehaviour, MapNavigatorItemAction>
			{
				{_btnCoordinates, MapNavigatorItemAction.GotoCoordinates},
			};
		}

		private void OnBtnActionClick(ButtonBehaviour button)
		{
			// Builds a new map to find the clicked button's action, then raises the row event with
			// the current Model.
			_onButtonActionClickListener.SafeInvoke(GetButtonsActionsMap()[button], Model);
		}

		private void OnButtonMarchActionClick(MapNavigatorItemAction action, MapNavigatorMarchModel model)
		{
			// Forwards the march action with this row's model and the march's Info.Id, so
			// listeners can tell which march was used.
			_onButtonMarchActionClickListener.SafeInvoke(action, Model, model.Info.Id);
		}

	}
}
