/*
 * Contract for a chat window that raises OnAnswerClick with a long, builds message views for the
 * user's own messages and others', and takes ChatWindowViewData.
 */
using System;
using Pirates.UI.WindowsData;

namespace Pirates.UI.Views
{
	public interface IChatWindowView
	{
		event Action<long> OnAnswerClick;
		long Id { get; set; }
		string MessageText { get; set; }

		IInBoxItemView CreateMyMessage(Message message);
		IInBoxItemView CreateOtherMesage(Message message);

		void SetData(ChatWindowViewData data);
	}
}
