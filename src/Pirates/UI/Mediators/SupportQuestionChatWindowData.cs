/*
 * Carries the chain id and topic that the support chat window reads when it is shown. Both are
 * fixed at construction and exposed read-only.
 */
using Pirates.Managers;
using Pirates.Views;

namespace Pirates.UI.Mediators
{
    public class SupportQuestionChatWindowData : WindowData
    {
        private int _chainId;
        private string _topic;

        public SupportQuestionChatWindowData(int chainId, string topic)
        {
            _chainId = chainId;
            _topic = topic;
        }

        public int ChainId
        {
            get { return _chainId; }
        }

        public string Topic
        {
            get { return _topic; }
        }
    }
}
