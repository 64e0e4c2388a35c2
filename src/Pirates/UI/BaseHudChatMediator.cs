/*
 * Keeps the HUD chat view showing the newest two messages. Mediate stores the view, subscribes to
 * clan and common chat events, channel changes and the player's clan id and icon, then renders
 * once. Every event rebuilds the whole entity through SetMessages. UnMediate clears the view and
 * removes the same handlers, after which SetMessages does nothing.
 */
using Net;
using Pirates.Types;
namespace Pirates.UI
{
	using System.Collections.Generic;
	using Injection;
	using Managers;
	using Net;
	using Types;
	using UnityEngine;
	using Utilities;

	public class BaseHudChatMediator
	{
		[Inject]
		private ChatManager _chatManager;

		[Inject]
		private TimeFormat _timeFormat;

		[Inject]
		private GerbManager _gerbManager;

		[Inject]
		private PlayerInfo _playerInfo;

		private BaseHudChatView _view;
		
		public void Mediate(BaseHudChatView view)
		{
			_view = view;
			
			_chatManager.CLAN_MESSAGE += ClanMessageHandler;
			_chatManager.CLAN_MESSAGES += ClanMessagesHandler;
			_chatManager.COMMON_MESSAGE += ClanMessageHandler;
			_chatManager.COMMON_MESSAGES += ClanMessagesHandler;
			_chatManager.CHANNEL += ChannelHandler;
			_playerInfo.CLAN_ID += ClanHandler;
			_playerInfo.CLAN_ICON += ClanIconHandler;
			
			SetMessages();
		}

		public void UnMediate()
		{
			_view = null;

			_chatManager.CLAN_MESSAGE -= ClanMessageHandler;
			_chatManager.CLAN_MESSAGES -= ClanMessagesHandler;
			_chatManager.COMMON_MESSAGE -= ClanMessageHandler;
			_chatManager.COMMON_MESSAGES -= ClanMessagesHandler;
			_chatManager.CHANNEL -= ChannelHandler;
			_playerInfo.CLAN_ID -= ClanHandler;
			_playerInfo.CLAN_ICON -= ClanIconHandler;
		}

		public void SetMessages()
		{
			if (_view == null)
			{
				return;
			}
			
			var entity = new BaseHudChatEntity();
			var items = new List<BaseHudChatItemEntity>();
			entity.Items = items;
			// The Gerb is looked up from the player's clan icon on each rebuild, so an icon change
			// shows up through ClanIconHandler.
			entity.Gerb = _gerbManager.GetGerb(_playerInfo.ClanIcon);

			List<ChatMessageSummary> messages;
			// Takes the list of the last used channel. It falls back to common messages when that
			// list is empty or the player has no clan, so a player without a clan is shown only
			// common messages.
			if (_chatManager.LastChannel == ChatChannel.CLAN)
			{
				messages = _chatManager.ClanMessages;
			}
			else
			{
				messages = _chatManager.CommonMessages;
			}

			if (messages.Count == 0 || !_playerInfo.HasClan)
			{
				messages = _chatManager.CommonMessages;
			}
			
			// Adds the second-to-last message, then the last, so rows run oldest to newest. One
			// message gives one row; none gives an empty list.
			if (messages.Count >= 2)
			{
				items.Add(CreateItem(messages[messages.Count - 2]));
			}

			if (messages.Count >= 1)
			{
				items.Add(CreateItem(messages[messages.Count - 1]));
			}

			_view.SetContent(entity);
		}

		private BaseHudChatItemEntity CreateItem(ChatMessageSummary message)
		{
			var entity = new BaseHudChatItemEntity();
			// The sender name gets a trailing colon, and the time is formatted with the pattern
			// HH:mm.
			entity.Name = message.sender.name + ":";
			entity.Time = _timeFormat.DateFormat(message.time, "HH:mm");
			entity.Message = message.text;
			return entity;
		}

		private void ClanMessagesHandler()
		{
			SetMessages();
		}
		
		private void ClanMessageHandler(ChatMessageSummary summary)
		{
			SetMessages();
		}

		private void ChannelHandler(ChatChannel channel)
		{
			SetMessages();
		}

		private void ClanIconHandler(string icon)
		{
			SetMessages();
		}

		private void ClanHandler(int clanId)
		{
			SetMessages();
		}
	}
}
