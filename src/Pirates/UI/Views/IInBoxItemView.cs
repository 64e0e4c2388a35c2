/*
 * Inbox message view contract extending IInBoxMessageBaseView with a reject event, clan and player
 * display fields, two container visibility flags and a read-only BubbleComponent. It declares its
 * own SetData(Message) alongside the inherited SetData(MessageBase), so both overloads exist on
 * the same view.
 */
using System;
using UnityEngine;
using Pirates.Managers;

namespace Pirates.UI.Views
{
	public interface IInBoxItemView : IInBoxMessageBaseView
	{
		event Action<long> OnRejectClick;

	    Sprite ClanImage { get; set; }
	    string ClanName { get; set; }
		string PlayerLevel { get; set; }
	    string PlayerName { get; set; }
	    string ShortMessage { get; set; }
	    string TimeSendLabel { get; set; }

		bool PlayerInfoContainer { get; set; }
		bool ClanInfoContainer { get; set; }

	    BubbleComponent BubbleComponent { get; }

		void SetData(Message message);
	}
}
