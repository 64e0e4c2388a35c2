/*
 * Passes the received Mails payload to SystemMailManager.UpdateMails without checking it.
 */
using Net;
using Net.Summary;
using Injection;
using Pirates.Managers;

namespace Pirates.Net
{
    public class GetSystemMailsCommand : INetCommand, INetCommand<Mails>
    {
        [Inject] private SystemMailManager _systemMailManager;

        public void Execute(Mails data)
        {
            _systemMailManager.UpdateMails(data);
        }
    }
}
