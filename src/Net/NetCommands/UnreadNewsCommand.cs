/*
 * Stores the unread news count on NewsManager, reusing the CountMails payload type from the mail
 * commands; a null payload is ignored.
 */
using Pirates.Managers;

using  Net.NetCommands;
using Pirates.UI.Components;

// Комманды сервера, для взаимодействия с клиентом обработки новостей
namespace Net.NetCommands
{
    public class UnreadNewsCommand : INetCommand<CountMails>
    {
        [Injection.Inject]
        private NewsManager _newsManager;

        public void Execute(CountMails data)
        {
            if (data == null)
                return;

            _newsManager.UnreadCount = data.count;
        }
    }
}
