/*
 * Shows an owned deposit's owner icon, remaining resources and resource. It offers Info and Attack
 * to the parent row's action map, and hides Attack when the model reports the same clan.
 */
using Pirates.UI.Models;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
	public sealed class MapDepositOwnerView : Core.BehaviourWithModel<MapDepositNavigatorModel>
	{
		#region Serialize Fields

		[SerializeField] private Image _imgPlayerIcon;
		[SerializeField] private Text _txtResourcesLeft;
		[SerializeField] private Image _imgResourceIcon;
		[SerializeField] private Text _txtResourceName;
		[SerializeField] private ButtonBehaviour _btnInfo;
		[SerializeField] private ButtonBehaviour _btnAttack;

		#endregion Serialize Fields

		#region Methods actions button

		/// <summary>
		/// Both buttons are added even while hidden. A null or repeated button makes Dictionary.Add
		/// throw.
		/// </summary>
		public void PutActionButtons(Dictionary<ButtonBehaviour, MapNavigatorItemAction> result )
		{
			result.Add(_btnInfo, MapNavigatorItemAction.Info);
			result.Add(_btnAttack, MapNavigatorItemAction.Attack);
		}

		#endregion Methods actions button

		protected override void OnModelChanged(MapDepositNavigatorModel model)
		{
			// Skipped while this object's own active flag is off, so the hidden sub-view of the
			// pair keeps its old values until a model change arrives while it is active.
			if(!gameObject.activeSelf)
				return;

			_imgPlayerIcon.SetSprite(model.OwnerIcon);
			_txtResourcesLeft.text = model.ResourcesLeft;
			_imgResourceIcon.SetSprite(model.ResourceIcon);
			_txtResourceName.text = model.ResourceName;
			
			_btnAttack.gameObject.SetActive(!model.IsInTheSameClan);
		}
	}
}
