/*
 * Data holder that the name-change mediator fills with localized texts, the item icon, the price
 * and the owned count for the view.
 */
using UnityEngine;

namespace Pirates.UI.Models
{
	public sealed class ChangeNameWindowModel
	{
		public string Title { get; set; }
		public string MaxNameText { get; set; }
		public string DefaultName { get; set; }
		public AsyncSprite ItemIcon { get; set; }
		public string ItemDescription { get; set; }
		public string NotAvaible { get; set; }
		public string Avaible { get; set; }
		public string Apply { get; set; }
		public string BuyAndApply { get; set; }
		public string Change { get; set; }
		public int Price { get; set; }
		public int AvaibleItems { get; set; }

		/// <summary>
		/// Lets code test a model with if (model) or if (!model). Both are plain null checks.
		/// </summary>
		public static implicit operator bool(ChangeNameWindowModel data)
		{
			return data != null;
		}

		public static bool operator !(ChangeNameWindowModel data)
		{
			return data == null;
		}
	}
}
