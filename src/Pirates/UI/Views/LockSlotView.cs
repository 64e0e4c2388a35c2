/*
 * Locked slot view: its unlock button is shaded while the slot is inactive, and it raises
 * UnlockSlot, with no argument, only when the slot is active.
 */
namespace Pirates.UI.Views
{
	using Core;
	using UI.Models;
	using UI.Items;
	using UnityEngine;
	using UnityEngine.UI;
	using Utilities;

	public sealed class LockSlotView: AssaultSlotView
	{
		[SerializeField]
		ButtonBehaviour _btnUnlock;

		protected override void OnEnable()
		{
			base.OnEnable();
			_btnUnlock.onClick.AddListener(OnBtnUnlockHandler);
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			_btnUnlock.onClick.RemoveAllListeners();
		}

		protected override void OnModelChanged(AssaultSlotModel model)
		{
			base.OnModelChanged(model);
			_btnUnlock.transform.parent.GetComponent<ShaderSwitcher>().Switch(!model.IsActive);
		}

		void OnBtnUnlockHandler()
		{
			// Clicks are dropped unless active; the mediator marks locked slots active only while
			// forces gather.
			if (!Model.IsActive)
			{
				return;
			}
			_btnActionClickListener.SafeInvoke(AssaultsWindowActionType.UnlockSlot, null);
		}
	}
}
