/*
 * Parent mediator of the requests tab, owning an inbox child mediator and a sent child mediator
 * that are bound to the two RequestClanViews of its view. Initialize creates and injects both
 * children, so it must run before Show, Hide, Dispose or any tab event. Each tab event hides one
 * child and shows the other. Show selects the tab from Data.RequestsTab, or Inbox when Data is
 * null, and Hide resets that field to Inbox.
 */
using Injection;
using Pirates.Managers;

using Common.Utilities;

namespace Pirates.UI.Windows
{
	public class RequestsClanTabMediator : ClanContainerBaseMediator
	{
		[Inject] private IInject _inject;
		[Inject] private LocalizationManager _localization;

		private RequestsClanTabView _view;
		private RequestInboxMediator _inboxMediator;
		private RequestSendedMediator _sendedMediator;


		public RequestsClanTabMediator(RequestsClanTabView view)
		{
			_view = view;
			_view.INBOX += InboxHandler;
			_view.SENDED += SendedHandler;
		}

		public override void Initialize()
		{
			base.Initialize();
			_inboxMediator = new RequestInboxMediator(_view.InboxView);
			_sendedMediator = new RequestSendedMediator(_view.SendedView);
			_inject.Inject(_inboxMediator);
			_inject.Inject(_sendedMediator);

			_inboxMediator.Initialize();
			_sendedMediator.Initialize();
		}

		private void InboxHandler()
		{
			_sendedMediator.Hide();
			_inboxMediator.Show();
		}

		private void SendedHandler()
		{
			_inboxMediator.Hide();
			_sendedMediator.Show();
		}

		public override void Show()
		{
			base.Show();

			if(Data != null)
			{
				// SetTab raises INBOX or SENDED on the view, which shows the matching child
				// through the handlers above.
				_view.SetTab(Data.RequestsTab);
			}else
			{
				_view.SetTab(ClanCreateRequestsTab.Inbox);
			}
			_view.SetLocalizations(_localization.Get("post_in"), _localization.Get("post_out"));
		}

		public override void Hide()
		{
			base.Hide();
			_inboxMediator.Hide();
			_sendedMediator.Hide();
			if(Data != null)
			{
				// The next Show then opens on Inbox unless Data.RequestsTab is set again first.
				Data.RequestsTab = ClanCreateRequestsTab.Inbox;
			}
		}
		public override void Dispose()
		{
			_sendedMediator.Dispose();
			_inboxMediator.Dispose();
		}
	}

}
