/*
 * Data classes for the objects window. They hold the item list, the per-item record used by the
 * scroll, bonus entries and the window's localized labels. ObjectData, ObjectsWindowData and
 * classes derived from OverrodeOperator convert to bool, so callers can write if (x) to test for
 * null.
 */
using System;
using System.Collections.Generic;
using Pirates.Managers;
using Types;
using Utilities;
using UnityEngine;


namespace Pirates.UI.WindowsData {
	public class ObjectsWindowData : WindowData {

		#region Properties
		public List<ObjectData> ObjectsData { get; set; }
		#endregion

		#region Operators
		/// <summary>
		/// Converts to true when the reference is not null.
		/// </summary>
		public static implicit operator bool(ObjectsWindowData obj) { return !(obj == null); }
		#endregion
	}

	/// <summary>
	/// Per-item record. The scroll compares ID, Level and Quantity to detect changes and changes
	/// Quantity in place on clicks.
	/// </summary>
	public class ObjectData : IComparable<ObjectData> {

		#region Constructors

		public ObjectData () { }
		public ObjectData (int ID,
		                   int Level,
		                   int Prioritet,
		                   string ImageID,
		                   string Title,
		                   string Description,
		                   int Quantity,
		                   bool IsBelongToPlayer,
		                   int CrystallImageId,
		                   int Coast,
		                   Rubric Rubric,
		                   BonusData[] Bonuses) {

			this.ID = ID;
			this.Level = Level;
			this.Prioritet = Prioritet;

			this.ImageID = ImageID;
			this.Title = Title;
			this.Description = Description;
			this.Quantity = Quantity;

			this.IsBelongToPlayer = IsBelongToPlayer;

			this.CrystallImageId = CrystallImageId;
			this.Coast = Coast;
			this.Rubric = Rubric;
			this.Bonuses = Bonuses;
		}
		#endregion

		#region Properties
		public int ID { get; set; }
		public int Level { get; set; }
		public int Prioritet { get; set; }

		public string ImageID { get; set; }
		public string Title { get; set; }
		public string Description { get; set; }
		public int Quantity { get; set; }
		public string Nominal { get; set; }

		public bool IsBelongToPlayer { get; set; }

		public int CrystallImageId { get; set; }
		public int Coast { get; set; }
		public BonusData[] Bonuses { get; set; }

		public Rubric Rubric { get; set; }

		public bool IsAbleToUse { get; set; }
		public string Message { get; set; }

		/// <summary>
		/// Filled in by ScrollComponent.AddItem from ImageID before a view is built.
		/// </summary>
		public AsyncSprite Icon { get; set; }

		public bool IsSelected { get; set; }

		public ItemActionType ActionType { get; set; }

		#endregion

		#region Methods

		/// <summary>
		/// Orders by Prioritet, then by ID; Level and Quantity are not compared. Example: Prioritet
		/// 2 against 5 gives -1, and equal priorities with IDs 10 and 3 give 1.
		/// </summary>
		public int CompareTo (ObjectData other) {
			if (this.Prioritet > other.Prioritet) {
				return 1;
			}
			if (this.Prioritet < other.Prioritet) {
				return -1;
			}
			if (this.ID > other.ID) {
				return 1;
			}
			if (this.ID < other.ID) {
				return -1;
			}
			return 0;
		}

		public override string ToString () {
			return string.Format ("[ObjectData: ImageID={0}, Title={1}, Description={2}, Quatity={3}, IsBelongToPlayer={4}, CrystallImageId={5}, Coast={6}, Bonuses={7}, Rubric={8}, Prioritet={9}, IsAbleToUse{10}]",
			                      ImageID, Title, Description, Quantity, IsBelongToPlayer, CrystallImageId, Coast, Bonuses, Rubric, Prioritet, IsAbleToUse);
		}
		#endregion

		#region Operators
		/// <summary>
		/// Lets if (!data) act as a null check, as in ScrollComponent.OnItemClick.
		/// </summary>
		public static implicit operator bool(ObjectData data) { return !(data == null); }
		#endregion
	}
	public class BonusData : OverrodeOperator {

		#region Constructors

		public BonusData () { }
		public BonusData (string IconID,
		                  string Title,
		                  int Value) {

			this.IconID = IconID;
			this.Title = Title;
			// The integer is stored as text, so 25 becomes "25".
			this.Value = Value.ToString ();
		}

		public BonusData (AsyncSprite Icon,
		                  string Title,
		                  string Value) {

			this.Icon = Icon;
			this.Title = Title;
			this.Value = Value;
		}
		#endregion

		#region Properties
		public string IconID { get; set; }
		public AsyncSprite Icon { get; set; }
		public string Title { get; set; }
		public string Value { get; set; }
		#endregion
	}

	/// <summary>
	/// Localized label set for the window; Buy and Apply label the shop view's buttons.
	/// </summary>
	public class ObjectWindowEntity : OverrodeOperator {

		#region Properties
		public string WindowTitle { get; set; }
		public string ShopTabTitle { get; set; }
		public string MyItemTabTitle { get; set; }
		public string ChestTab { get; set; }
		public string ResourceTab { get; set; }
		public string AccelerationTab { get; set; }
		public string MilitaryTab { get; set; }
		public string OtherTab { get; set; }
		public string EmptyList { get; set; }
		public string Buy { get; set; }
		public string Apply { get; set; }
		#endregion
	}
}

/// <summary>
/// Base class that lets derived types test for null through if (x).
/// </summary>
public class OverrodeOperator {

	#region Operators
	public static implicit operator bool(OverrodeOperator data) { return !(data == null); }
	#endregion
}
