/*
 * Mail handlers. A mail list goes to MailManager.UpdateMails, and a mail chain goes to
 * MailChainManager.SetData when that manager tests true. An unread count is stored on MailManager
 * before a new mail request is sent through ServerRequestManager. CountMails is the count payload,
 * and UnreadNewsCommand reuses it.
 */
using Managers;
using Net.Summary;
using Pirates.Managers;
using UnityEngine;

namespace Net.NetCommands
{
    public class GetMailsCommand : INetCommand<Mails>
    {
        [Injection.Inject]
        private MailManager _mailManager;

        public void Execute(Mails data)
        {
            _mailManager.UpdateMails(data);
        }
    }

    public class MailsChainCommand : Net.INetCommand<MailChainSummary>
    {
        [Injection.Inject]
        private MailChainManager _mailManager;

        public void Execute(MailChainSummary data)
        {
            if (_mailManager)
            {
                _mailManager.SetData(data);
            }
        }
    }

    public class UnreadMailsCommand : Net.INetCommand<CountMails>
    {
        [Injection.Inject]
        public ServerRequestManager _serverRequestManager;

        [Injection.Inject]
        public MailManager _mailManager;
        public void Execute(CountMails data)
        {
            _mailManager.Unread = data.count;
            _serverRequestManager.getMails();
        }
    }
		
		public class CountMails
		{
			public int count;
		}
}
