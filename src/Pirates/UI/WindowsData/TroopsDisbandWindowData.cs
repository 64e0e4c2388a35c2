/*
 * Carries the unit stack to disband and the callback to run on confirm; both are set only in the
 * constructor and read through getters.
 */
using Common.Data;
using Pirates.Managers;

namespace Pirates.UI.WindowsData
{
	public class TroopsDisbandWindowData : WindowData
	{
		public delegate void TroopsDisbandDelegate();

		private ItemLevelCount _itemLevelCount;

		private TroopsDisbandDelegate _confirmCallBack;

		public TroopsDisbandWindowData (ItemLevelCount items, TroopsDisbandDelegate confirmCallback)
		{
			_itemLevelCount = items;
			_confirmCallBack = confirmCallback;
		}

		public ItemLevelCount RemoveUnits
		{
			get {
				return _itemLevelCount;
			}
		}

		public TroopsDisbandDelegate ConfirmCallback
		{
			get {
				return _confirmCallBack;
			}
		}
	}
}
