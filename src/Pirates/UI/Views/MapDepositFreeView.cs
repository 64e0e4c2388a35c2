/*
 * Shows an unowned deposit's remaining resources, resource icon and name, and adds its Grab button
 * to the parent row's button-to-action map so that clicks reach the row's shared handler.
 */
using Pirates.UI.Models;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
	public sealed class MapDepositFreeView : Core.BehaviourWithModel<MapDepositNavigatorModel>
	{
		#region Serialize Fields

		[SerializeField] private Text _txtResourcesLeft;
		[SerializeField] private Image _imgResourceIcon;
		[SerializeField] private Text _txtResourceName;
		[SerializeField] private ButtonBehaviour _btnGrab;

		#endregion Serialize Fields

		#region Methods actions button

		/// <summary>
		/// Adds the Grab button even while this view is hidden. Dictionary.Add throws if the button
		/// is unassigned (a null key) or is already in the map.
		/// </summary>
		public void PutActionButtons(Dictionary<ButtonBehaviour, MapNavigatorItemAction> result )
		{
			result.Add(_btnGrab, MapNavigatorItemAction.Grab);
		}

		#endregion Methods actions button

		protected override void OnModelChanged(MapDepositNavigatorModel model)
		{
			// The parent activates this view before assigning Model. An inactive instance
			// therefore skips the refresh, and its fields stay as they were until the next model
			// change.
			if(!gameObject.activeSelf)
				return;

			_txtResourcesLeft.text = model.ResourcesLeft;
			_imgResourceIcon.SetSprite(model.ResourceIcon);
			_txtResourceName.text = model.ResourceName;
		}
	}
}
