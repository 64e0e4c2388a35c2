/*
 * Holds the clan and common chat messages that the server sends. Each message's time is turned
 * into a relative value, the list is kept sorted, and subscribers are notified through
 * OneListener-backed events. A single message is appended to its list, while a batch replaces the
 * list. The clan list is emptied whenever the clan id changes or the player authorizes. The chosen
 * chat channel is kept in storage, restored in Initialize and saved by SetChannel.
 */
using Injection;
using Managers;
using Net;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pirates.Managers
{
	public class ChatManager : Manager
	{

		[Inject]
		TimerManager _timer;

		[Inject]
		PlayerInfo _playerInfo;

		[Inject]
		PlayerProfile _playerProfile;

		[Inject]
		StorageDataManager _storageDataManager;

		/// <summary>
		/// Each event below forwards add and remove to one of these listeners. Raising an event
		/// means invoking its listener.
		/// </summary>
		OneListener< ChatMessageSummary > _clanMessageListener = new OneListener< ChatMessageSummary >();
		OneListener _clanMessagesListener = new OneListener();

		OneListener< ChatMessageSummary > _commonMessageListener = new OneListener< ChatMessageSummary >();
		OneListener _commonMessagesListener = new OneListener();

		OneListener< Pirates.Types.ChatChannel > _channelListener = new OneListener< Pirates.Types.ChatChannel >();
		OneListener< ChatBanMessageSummary > _banListener = new OneListener< ChatBanMessageSummary >();

		Pirates.Types.ChatChannel _lastChannel;

		List< ChatMessageSummary > _clanMessages = new List< ChatMessageSummary >();

		List< ChatMessageSummary > _commonMessages = new List< ChatMessageSummary >();

		/// <summary>
		/// Ban messages build up here and are never cleared or exposed. ParseBan only appends to
		/// this list and raises BAN.
		/// </summary>
		List< ChatBanMessageSummary > _banMessage = new List< ChatBanMessageSummary >();

		public ChatManager()
		{}

		public  event Action< ChatMessageSummary > CLAN_MESSAGE
		{
			add 
			{ 
				_clanMessageListener.Add(value); 
			}
			remove
			{
				_clanMessageListener.Remove(value); 
			}
		}

		public  event Action CLAN_MESSAGES
		{
			add 
			{ 
				_clanMessagesListener.Add(value); 
			}
			remove
			{
				_clanMessagesListener.Remove(value); 
			}
		}

		public  event Action< ChatMessageSummary > COMMON_MESSAGE
		{
			add 
			{ 
				_commonMessageListener.Add(value); 
			}
			remove
			{
				_commonMessageListener.Remove(value); 
			}
		}

		public  event Action COMMON_MESSAGES
		{
			add 
			{ 
				_commonMessagesListener.Add(value); 
			}
			remove
			{
				_commonMessagesListener.Remove(value); 
			}
		}

		public event Action< Pirates.Types.ChatChannel > CHANNEL
		{
			add 
			{ 
				_channelListener.Add(value); 
			}
			remove
			{
				_channelListener.Remove(value); 
			}
		}

		public  event Action< ChatBanMessageSummary > BAN
		{
			add 
			{ 
				_banListener.Add(value); 
			}
			remove
			{
				_banListener.Remove(value); 
			}
		}

		protected override void Initialize()
		{
			base.Initialize();

			_playerInfo.CLAN_ID	+= ClanIdHandler;
			_playerProfile.Authorized += AuthorizeHandler;

			// The channel is stored as an int under the ChatChannel key. When nothing is stored,
			// it falls back to 0.
			_lastChannel = (Pirates.Types.ChatChannel)_storageDataManager.Get< int >(global::Constants.StorageDataKeys.ChatChannel, 0);
		}

		public void ParseClanMessage(ChatMessageSummary data)
		{
			if(data == null)
				return;


			// The incoming time is replaced by the seconds since BeginTime minus that time. For
			// example, 1000 s since BeginTime and a time of 940 give 60. This changes the summary
			// object in place.
			TimeSpan diff = DateTime.Now - Constants.GameConstants.BeginTime;
			data.time = (int)diff.TotalSeconds - data.time;

			_clanMessages.Add(data);
			// The whole list is re-sorted after each append, so it stays in ascending time order.
			_clanMessages.Sort(SortMessages);

			_clanMessageListener.Invoke(data);
		}

		public void ParseClanMessages(ChatMessagesSummary data)
		{
			if(data == null)
				return;

			TimeSpan diff = DateTime.Now - Constants.GameConstants.BeginTime;

			for(int i = 0; i < data.items.Length; i++)
			{
				data.items[i].time = (int)diff.TotalSeconds - data.items[i].time;
			}

			// A batch replaces the clan list instead of merging into it. Subscribers get
			// CLAN_MESSAGES with no argument and read ClanMessages themselves.
			_clanMessages.Clear();
			_clanMessages.AddRange(data.items);
			_clanMessages.Sort(SortMessages);

			_clanMessagesListener.Invoke();
		}

		public void ParseCommonMessage(ChatMessageSummary data)
		{
			if(data == null)
				return;

			TimeSpan diff = DateTime.Now - Constants.GameConstants.BeginTime;
			data.time = (int)diff.TotalSeconds - data.time;

			_commonMessages.Add(data);
			_commonMessages.Sort(SortMessages);
			
			_commonMessageListener.Invoke(data);
		}

		public void ParseCommonMessages(ChatMessagesSummary data)
		{
			if(data == null)
				return;

			TimeSpan diff = DateTime.Now - Constants.GameConstants.BeginTime;

			for(int i = 0; i < data.items.Length; i++)
			{
				data.items[i].time = (int)diff.TotalSeconds - data.items[i].time;
			}
			
			_commonMessages.Clear();
			_commonMessages.AddRange(data.items);
			_commonMessages.Sort(SortMessages);

			_commonMessagesListener.Invoke();
		}

		public void ParseBan(ChatBanMessageSummary data)
		{
			if(data == null)
				return;

			_banMessage.Add(data);

			_banListener.Invoke(data);
		}

		/// <summary>
		/// Returns the manager's own list, not a copy. Changes a caller makes show up here.
		/// </summary>
		public List< ChatMessageSummary > ClanMessages
		{
			get
			{
				return _clanMessages;
			}
		}

		public List< ChatMessageSummary > CommonMessages
		{
			get
			{
				return _commonMessages;
			}
		}

		public void SetChannel(Pirates.Types.ChatChannel channel)
		{
			_lastChannel = channel;
			
			// The channel is saved before listeners run, so a handler that reads storage sees the
			// new value.
			_storageDataManager.Set(global::Constants.StorageDataKeys.ChatChannel, (int)channel);

			_channelListener.Invoke(channel);
		}

		public Pirates.Types.ChatChannel LastChannel
		{
			get
			{
				return _lastChannel;
			}
		}

		/// <summary>
		/// Empties the clan list and raises CLAN_MESSAGES so views clear. The clan id argument is
		/// not used to reload anything.
		/// </summary>
		private void ClanIdHandler(int clanId)
		{
			_clanMessages.Clear();

			_clanMessagesListener.Invoke();
		}

		private void AuthorizeHandler()
		{
			ClanIdHandler(_playerInfo.ClanId);
		}

		/// <summary>
		/// Sorts ascending by time. Messages with equal times compare as 0, and List.Sort does not
		/// keep their original order.
		/// </summary>
		private Int32 SortMessages(ChatMessageSummary a, ChatMessageSummary b)
		{
			if(a.time == b.time)
				return 0;

			return a.time > b.time ? 1 : -1;
		}
	}
}
