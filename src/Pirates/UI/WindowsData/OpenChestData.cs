/*
 * Settings for the open-chests popup: the chest item, the opener, the count shown in its
 * description, and the callbacks the mediator runs for the one-chest and all-chests buttons.
 */
using System;
using Pirates.Managers;
using Records.Initialization;
using Types;

namespace Pirates.UI.WindowsData {

	public class OpenChestData : WindowData {

		public ItemRecord Item;
		public ItemRecord Opener;
		public int Quantity;

		public Action OnUseOneItem;
		public Action OnUseAllItem;

		public OpenChestData (ItemRecord Item,
		                      int Quantity,
		                      ItemRecord Opener,
		                      Action OnUseOneItem,
		                      Action OnUseAllItem) {

			this.Item = Item;
			this.Quantity = Quantity;
			this.Opener = Opener;

			this.OnUseOneItem = OnUseOneItem;
			this.OnUseAllItem = OnUseAllItem;
		}
	}
}
