/*
 * Carries the material popup's state. ItemRecord, ObjectId, SlotId, Quntity and
 * RuneExtractButtonLabel are read as given, while MaterialInfoPopupMediator replaces Title with
 * its localized text and fills Icon, Name, Description, Background, GlowColor and Bonuses before
 * the view reads them.
 */
namespace Pirates.UI.WindowsData
{
	using Items;
	using Managers;
	using global::Records.Initialization;
	using UnityEngine;
	using Utilities;
	using Views;

	public class MaterialInfoPopupData : WindowData
	{
		public string Title { get; set; }
		public ItemRecord ItemRecord { get; set; }
		public AsyncSprite Icon { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public string Quntity { get; set; }
		public BonusDescription[] Bonuses { get; set; }
		public AsyncSprite Background { get; set; }
		public Color GlowColor { get; set; }
		public string RuneExtractButtonLabel { get; set; }

		/// <summary>
		/// The setters are internal, so only code in this assembly can assign the ids.
		/// </summary>
		public int ObjectId { get; internal set; }
		public int SlotId { get; internal set; }

	}

	/// <summary>
	/// One bonus row; the mediator fills only Name and Value, leaving Icon null.
	/// </summary>
	public class BonusDescription : OverrodeOperator
	{
		public BonusDescription()
		{
		}

		public BonusDescription(AsyncSprite icon, string name, string value)
		{
			this.Icon = icon;
			this.Name = name;
			this.Value = value;
		}

		public AsyncSprite Icon { get; set; }
		public string Name { get; set; }
		public string Value { get; set; }
	}
}
