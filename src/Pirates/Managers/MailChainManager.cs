/*
 * Stores mail chain summaries by id and reports each stored summary through OnChange. Passing a
 * null summary does nothing, and Dispose empties the store.
 */
using System.Collections.Generic;
using Managers;
using Net.Summary;

namespace Pirates.Managers
{
    public class MailChainManager : Manager
    {
        private Dictionary<long, MailChainSummary> _collection;

        private readonly OneListener<MailChainSummary> _onChange = new OneListener<MailChainSummary>();
        public event System.Action<MailChainSummary> OnChange
        {
            add { _onChange.Add(value); }
            remove { _onChange.Remove(value); }
        }

        private readonly OneListener _onReset = new OneListener();
        public event System.Action OnReset
        {
            add { _onReset.Add(value); }
            remove { _onReset.Remove(value); }
        }

        public MailChainManager()
        {
            _collection = new Dictionary<long, MailChainSummary>();
        }

        public void SetData(MailChainSummary data)
        {
            if (data == null)
            {
                return;
            }
            
            // A summary with an id already present replaces the earlier one, so each id holds only
            // the latest data.
            _collection[data.id] = data;
            _onChange.Invoke(data);
        }

        public override void Dispose()
        {
            _collection.Clear();
        }
    }
}
