/*
 * Navigator row for another player's base. It shows the base and player icons and the name in the
 * model's colour, and toggles buttons by clan: Attack and Spying for other players, Reinforcement
 * and Help for clan members.
 */
using Core;
using Pirates.UI.Models;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Map;

namespace Pirates.UI.Views
{
	public sealed class MapUserNavigatorItemView : MapNavigatorItemView<MapUserNavigatorModel>
	{
		#region Serialize Fields

		[SerializeField] private ImageOverride _imgPlayerIcon;
		[SerializeField] private ButtonBehaviour _btnInfo;
		[SerializeField] private ButtonBehaviour _btnAttack;
		[SerializeField] private ButtonBehaviour _btnSpying;
		[SerializeField] private ButtonBehaviour _btnReinforcement;
		[SerializeField] private ButtonBehaviour _btnHelp;

		#endregion Serialize Fields

		protected override void OnModelChanged(MapUserNavigatorModel model)
		{
			_imgIcon.SetSprite(model.BaseIcon);
			_txtName.text = model.UserInfo.Name;
			_txtName.color = model.ColorName;

			_imgPlayerIcon.SetSprite(model.Icon);

			// Exactly one pair is visible for any model: IsInSameClan true shows Reinforcement and
			// Help, and false shows Attack and Spying.
			_btnAttack.gameObject.SetActive(!model.IsInSameClan);
			_btnSpying.gameObject.SetActive(!model.IsInSameClan);
			_btnReinforcement.gameObject.SetActive(model.IsInSameClan);
			_btnHelp.gameObject.SetActive(model.IsInSameClan);
		}

		protected override Dictionary<ButtonBehaviour, MapNavigatorItemAction> GetButtonsActionsMap()
		{
			// All five buttons join the map whether visible or not, so each must be assigned.
			// Hidden ones also get click handlers, but an inactive object receives no clicks.
			var result = base.GetButtonsActionsMap();
			result.Add(_btnInfo, MapNavigatorItemAction.Info);
			result.Add(_btnAttack, MapNavigatorItemAction.Attack);
			result.Add(_btnSpying, MapNavigatorItemAction.Spying);
			result.Add(_btnReinforcement, MapNavigatorItemAction.Reinfocement);
			result.Add(_btnHelp, MapNavigatorItemAction.Help);
			return result;
		}
	}
}
