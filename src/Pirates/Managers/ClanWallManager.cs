/*
 * Keeps the clan wall messages for the player's clan. It takes single messages, full lists and
 * removals from the server, turns each message time into seconds since GameConstants.BeginTime
 * minus the sent value, keeps the list sorted with the largest result first, and fires MESSAGE,
 * MESSAGES or REMOVE. Any change of the player's clan id asks the server for the wall again.
 */
using Injection;
using Managers;
using Net;
using Pirates.Net.Summary;
using System;
using System.Collections.Generic;
using Constants;


namespace Pirates.Managers
{
	public class ClanWallManager : Manager
	{	
		private OneListener<ClanWallMessageSummary> _messageListener = new OneListener<ClanWallMessageSummary>();
		private OneListener _messagesListener = new OneListener();
		private OneListener<int> _removeListener = new OneListener<int>();


		[Inject] private ServerRequest _serverRequest;
		[Inject] private LocalizationManager _localization;
		[Inject] private PlayerInfo _playerInfo;

		private List<ClanWallMessageSummary> _messages = new List<ClanWallMessageSummary>();





		public event Action<ClanWallMessageSummary> MESSAGE
		{
			add { _messageListener.Add(value); }
			remove { _messageListener.Remove(value); }
		}
		public event Action MESSAGES
		{
			add { _messagesListener.Add(value); }
			remove { _messagesListener.Remove(value); }
		}
		public event Action<int> REMOVE
		{
			add { _removeListener.Add(value); }
			remove { _removeListener.Remove(value); }
		}




		public List<ClanWallMessageSummary> Messages { get { return _messages; } }




		protected override void Initialize ()
		{
			base.Initialize ();

			_playerInfo.CLAN_ID += ClanIdHandler;
		}


		#region Handlers


		/// <summary>
		/// A new message is added and the whole list is re-sorted, so the new message need not end
		/// up at either end.
		/// </summary>
		public void ParseWallSendMessage(ClanWallMessageSummary data)
		{
			if(data == null)
				return;

			TimeSpan span = DateTime.Now - GameConstants.BeginTime;
			data.time = (int)span.TotalSeconds - data.time;
			
			
			_messages.Add(data);
			_messages.Sort(new Comparison<ClanWallMessageSummary>(SortMessages));
			
			_messageListener.Invoke(data);
		}

		public void ParseWallMessages(ClanWallMessagesSummary data)
		{
			if(data==null)
				return;


			// The server list replaces the old one before the times are converted.
			_messages.Clear();
			_messages.AddRange(data.items);


			TimeSpan span = DateTime.Now - GameConstants.BeginTime;

			for(int i=0;i<_messages.Count;i++)
				_messages[i].time = (int)span.TotalSeconds - _messages[i].time;


			_messages.Sort(new Comparison<ClanWallMessageSummary>(SortMessages));

			_messagesListener.Invoke();
		}

		public void ParseWallMessageRemove(ClanWallMessageRemoveSummary data)
		{
			if(data == null)
				return;

			// Each message with a matching objectId is removed and reported to REMOVE with that
			// objectId.
			for(int i=0; i<_messages.Count; i++)
			{
				if(_messages[i].objectId == data.objectId)
				{
					_messages.RemoveAt(i);
					_removeListener.Invoke(data.objectId);
				}
			}
		}


		#endregion


		 

		private void ClanIdHandler(int clanId)
		{
			// Only requests the wall; the old messages stay until ParseWallMessages replaces them.
			_serverRequest.clanWall();
		}

		private int SortMessages(ClanWallMessageSummary a, ClanWallMessageSummary b)
		{
			// Equal times compare as equal. The result is largest elapsed time first.
			if(a.time == b.time)
				return 0;

			return a.time>b.time ? -1 : 1;
		}




	}
}
