/*
 * Adds a summary's news items to NewsManager, skipping a null summary or a null news field.
 */
using Pirates.Managers;
using Net.Summary;

namespace Net
{
    public class NewsCommand : INetCommand<NewsSummary>
    {
        [Injection.Inject]
        private NewsManager _newsManager;

        public void Execute(NewsSummary data)
        {
            if (data == null || data.news == null)
                return;

            _newsManager.AddNews(data.news);
        }
    }
}
