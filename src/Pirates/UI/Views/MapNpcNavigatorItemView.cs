/*
 * Navigator row for an NPC. It shows the icon, name, remaining lifetime and health as a bar and a
 * percentage, and adds an Info button to the base coordinates map.
 */
using Core;
using Pirates.UI.Models;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Tacticsoft;
using Utilities;

namespace Pirates.UI.Views
{
	public sealed class MapNpcNavigatorItemView : MapNavigatorItemView<MapNpcNavigatorModel>
	{
		#region Serialize Fields

		[SerializeField]
		private Text _txtTimeLeft;
		[SerializeField]
		private Text _txtProgressHp;
		[SerializeField]
		private Slider _sldProgressHp;
		[SerializeField]
		private ButtonBehaviour _btnInfo;


		#endregion Serialize Fields

		protected override void OnModelChanged(MapNpcNavigatorModel model)
		{
			_imgIcon.SetSprite(model.Icon);
			_txtName.text = model.Name;
			_txtTimeLeft.text = model.LifeTimeTo;

			// Hp over MaxHp in float, clamped to 0..1. For example, 750 of 1000 gives 0.75 and
			// "75%", and 1005 of 1000 gives 1 and "100%". N0 rounds, so 0.756 shows "76%".
			var fillAmount = Mathf.Clamp01((float)model.NpcInfo.Hp / model.NpcInfo.MaxHp);

			_sldProgressHp.value = fillAmount;
			_txtProgressHp.text = string.Format("{0:N0}%", fillAmount * 100f);
		}

		protected override Dictionary<ButtonBehaviour, MapNavigatorItemAction> GetButtonsActionsMap()
		{
			var result = base.GetButtonsActionsMap();
			// Add throws if _btnInfo is unassigned or is the same button as the coordinates
			// button.
			result.Add(_btnInfo, MapNavigatorItemAction.Info);
			return result;
		}
	}
}
