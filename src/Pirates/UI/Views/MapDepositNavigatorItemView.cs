/*
 * Navigator row for a resource deposit. It shows the free or the owned sub-view depending on
 * whether the model has an owner, and passes the same model to both. It also merges both
 * sub-views' buttons into the base action map, so clicks from either one reach the shared click
 * handler.
 */
using System.Collections.Generic;
using Pirates.UI.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
	public sealed class MapDepositNavigatorItemView : MapNavigatorItemView<MapDepositNavigatorModel>
	{
		#region Serialize Fields
		[SerializeField] private MapDepositOwnerView _mapDepositOwnerView;
		[SerializeField] private MapDepositFreeView _mapDepositFreeView;

		#endregion Serialize Fields

		protected override void OnApplyModel(MapNavigatorModel model)
		{
			base.OnApplyModel(model);

			MapDepositNavigatorModel depositModel = model as MapDepositNavigatorModel;
			// Exactly one sub-view is shown for a deposit model, and neither for any other model.
			// Activation comes before the Model assignments, so the sub-views' activeSelf guard
			// lets only the shown one refresh.
			_mapDepositFreeView.gameObject.SetActive(depositModel != null && !depositModel.IsContainsOwner);
			_mapDepositOwnerView.gameObject.SetActive(depositModel != null && depositModel.IsContainsOwner);
			_mapDepositFreeView.Model = depositModel;
			_mapDepositOwnerView.Model = depositModel;
		}

		protected override void OnModelChanged(MapDepositNavigatorModel model)
		{
			_imgIcon.SetSprite(model.Icon);
			_txtName.text = model.Name;

			_txtName.color = model.OwnerColorName;
		}

		protected override Dictionary<ButtonBehaviour, MapNavigatorItemAction> GetButtonsActionsMap()
		{
			var result = base.GetButtonsActionsMap();
			_mapDepositFreeView.PutActionButtons(result);
			_mapDepositOwnerView.PutActionButtons(result);
			return result;
		}

	}
}
