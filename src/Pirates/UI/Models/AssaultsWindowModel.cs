/*
 * Holds what the assault window shows: a window model with the assault, hint, initiator flag, two
 * button actions and an ordered slot list, plus models for free, locked and participant slots. The
 * mediator writes them and calls SetChanged, and the views read them.
 */
namespace Pirates.UI.Models
{
	using Core;
	using System.Collections.Generic;
	using UI.Views;

	/// <summary>
	/// A free or locked slot; IsLocked is fixed at construction and IsActive decides whether its
	/// button acts.
	/// </summary>
	public class AssaultSlotModel : Observable
	{
		public readonly bool IsLocked;

		public AssaultSlotModel(bool isLocked)
		{
			IsLocked = isLocked;
		}

		public bool IsActive { get; internal set; }
	}

	public sealed class AssaultsWindowModel : Observable 
	{
		/// <summary>
		/// List order is display order: participants, then free, then locked.
		/// </summary>
		public readonly List<AssaultSlotModel> Slots;

		public AssaultsWindowModel () : base()
		{
			Slots = new List<AssaultSlotModel>();
		}

		public AssaultClanModel Assault { get; internal set; }

		public string HintName { get; internal set; }

		public bool IsInitiator { get; internal set; }

		public AssaultsWindowActionType Button1Action { get; internal set; }
		public AssaultsWindowActionType Button2Action { get; internal set; }

	}

	/// <summary>
	/// Always unlocked; its progress, labels and buttons are refreshed on every timer tick.
	/// </summary>
	public sealed class ParticipantAssaultSlotModel : AssaultSlotModel
	{
		public readonly List<TroopModel> Troops;
		public ParticipantAssaultSlotModel () : base(false)
		{
			Troops = new List<TroopModel>();
		}

		public Map.AssaultParticipantData Info { get; internal set; }
		public global::UnityEngine.AsyncSprite Avatar { get; internal set; }
		public float Progress { get; internal set; }
		public string CountTroopsName { get; internal set; }
		public string TitleTroopsWaiting { get; internal set; }
		public string LabelRemainingTime { get; internal set; }
		public string HintName { get; internal set; }
		public AssaultsWindowActionType Button1Action { get; internal set; }
		public AssaultsWindowActionType Button2Action { get; internal set; }
		public string Button1Name { get; internal set; }
		public string Button2Name { get; internal set; }
	}
}
