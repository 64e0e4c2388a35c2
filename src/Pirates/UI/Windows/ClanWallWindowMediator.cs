/*
 * Keeps the clan wall view in step with the wall manager. View events (sender info, delete, write)
 * stay subscribed for the mediation lifetime and become server requests or queued actions. Wall
 * manager events are subscribed only while the window is shown. A full message refresh rebuilds
 * the list, a single new message appends a row, and a removal drops the row by object id.
 */
using Injection;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Net.Summary;
using Pirates.Utilities;
using Utilities.ExtensionsMethods;

namespace Pirates.UI.Windows
{
	/// <summary>
	/// Mediates the ClanWallWindowView.
	/// </summary>
	public class ClanWallWindowMediator : BaseWindowMediator<ClanWallWindowView>
	{
		[Inject]
		private TimeFormat _timeFormat;
		[Inject]
		private LocalizationManager _localization;
		[Inject]
		private ClanWallManager _wallManager;
		[Inject]
		private global::Utilities.ISpriteManager _spriteManager;
		[Inject]
		private global::Managers.TimerManager _timer;
		[Inject]
		private PlayerInfo _playerInfo;
		[Inject]
		private global::Managers.ActionManager _actionManager;
		[Inject]
		private global::Net.ServerRequest _serverRequest;

		public ClanWallWindowMediator()
		{
		}

		public override void Mediate(object value)
		{
			base.Mediate(value);
			Target.INFO += InfoHandler;
			Target.REMOVE += RemoveHandler;
			Target.WRITE_MESSAGE += WriteMessageHandler;
		}
		public override void UnMediate()
		{
			Target.INFO -= InfoHandler;
			Target.REMOVE -= RemoveHandler;
			Target.WRITE_MESSAGE -= WriteMessageHandler;
			base.UnMediate();
		}

		public override void ShowStart()
		{
			base.ShowStart();
			
			Target.TitleLabel = _localization.Get("clan_wall");
			_wallManager.MESSAGES += MessagesHandler;
			_wallManager.MESSAGE += MessageHandler;
			_wallManager.REMOVE += RemoveWallHandler;
			Open();
		}
		public override void HideStart()
		{
			base.HideStart();
			_wallManager.MESSAGES -= MessagesHandler;
			_wallManager.MESSAGE -= MessageHandler;
			_wallManager.REMOVE -= RemoveWallHandler;
		}
		/// <summary>
		/// Rebuilds every row from the manager's current messages, in list order, and replaces the
		/// view content. The same method serves the first showing and each full refresh.
		/// </summary>
		private void Open()
		{
			ClanWallEntity entity = new ClanWallEntity();
			System.Collections.Generic.List<ClanWallMessageEntity> items = new System.Collections.Generic.List<ClanWallMessageEntity>();
			entity.Items = items;
			entity.WriteMessage = _localization.Get("write_message");
			for (int i = 0; i < _wallManager.Messages.Count; i++)
			{
				ClanWallMessageSummary summary = _wallManager.Messages[i];
				items.Add(CreateMessage(summary));
			}
			Target.SetContent(entity);
		}
		/// <summary>
		/// Delete is allowed when the viewer's clan status is above the sender's, when the message
		/// is the viewer's own, or when the viewer's status equals 4. A viewer at 3 may delete a
		/// message from a sender at 2, but a viewer at 2 may not delete another sender's message at
		/// 3. Time and date are formatted separately, as HH:mm and dd/MM/yyyy.
		/// </summary>
		private ClanWallMessageEntity CreateMessage(ClanWallMessageSummary summary)
		{
			ShortPlayerInfo sender = summary.sender;
			return new ClanWallMessageEntity()
			{
				MessageId = summary.objectId,
				UserId = sender.id,
				Icon = _spriteManager.GetSprite(sender.icon),
				Name = sender.name,
				Status = _localization.Get(global::Types.ClanMemberStatus.GetStatusText(sender.status)),
				Time = _timeFormat.DateFormat(summary.time, "HH:mm"),
				Date = _timeFormat.DateFormat(summary.time, "dd/MM/yyyy"),
				Remove = _localization.Get(UIText.DELETE),
				EnableRemove = _playerInfo.ClanStatus > sender.status || sender.id == _playerInfo.UserId || _playerInfo.ClanStatus == 4,
				Message = summary.text
			};
		}
		/// <summary>
		/// This only asks the server to delete the message. The mediator drops the row in
		/// RemoveWallHandler, when the manager reports the removal.
		/// </summary>
		private void RemoveHandler(int messageId)
		{
			_serverRequest.clanWallDeleteMessage(messageId);
		}
		private void InfoHandler(int userId)
		{
			_actionManager.AddAction(new ActionOpenPlayerInfo(userId));
		}
		private void WriteMessageHandler()
		{
			_actionManager.AddAction(new ActionClanWriteWallMessage());	
		}
		private void MessagesHandler()
		{
			Open();
		}
		private void MessageHandler(ClanWallMessageSummary summary)
		{
			Target.AddMessage(CreateMessage(summary));
		}
		private void RemoveWallHandler(int objectId)
		{
			Target.RemoveMessage(objectId);
		}
	}
}
