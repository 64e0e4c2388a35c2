/*
 * Immutable window data holding one research category string, set in the constructor and read by
 * the tree window mediator.
 */
using Pirates.Managers;

namespace Pirates.UI.WindowsData
{
    public class ResearchWindowTreeData : WindowData
    {
        private readonly string _cathegory;

        public ResearchWindowTreeData(string data)
        {
            _cathegory = data;
        }

        public string Cathegory
        {
            get { return _cathegory; }
        }
    }
}
