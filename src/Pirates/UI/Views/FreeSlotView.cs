/*
 * Free slot view: its take-part button is shaded while the slot is inactive, and it raises
 * TakePart, with no argument, only when the slot is active.
 */
namespace Pirates.UI.Views
{
	using Core;
	using UI.Models;
	using UI.Items;
	using UnityEngine;
	using UnityEngine.UI;
	using Utilities;

	public sealed class FreeSlotView: AssaultSlotView
	{
		[SerializeField]
		ButtonBehaviour _btnTakePart;

		protected override void OnEnable()
		{
			base.OnEnable();
			_btnTakePart.onClick.AddListener(OnBtnTakePartHandler);
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			_btnTakePart.onClick.RemoveAllListeners();
		}

		protected override void OnModelChanged(AssaultSlotModel model)
		{
			base.OnModelChanged(model);
			_btnTakePart.transform.parent.GetComponent<ShaderSwitcher>().Switch(!model.IsActive);
		}

		void OnBtnTakePartHandler()
		{
			// Clicks on an inactive slot are dropped.
			if (!Model.IsActive)
			{
				return;
			}

			_btnActionClickListener.SafeInvoke(AssaultsWindowActionType.TakePart, null);
		}
	}
}
