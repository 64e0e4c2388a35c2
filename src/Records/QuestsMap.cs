/*
 * Holds quest definitions from the last non-null Parse and finds one by id, logging an error and
 * returning null when the collection is empty or has no match.
 */
#region using

using System.Linq;
using Injection;
using MVC.Logger;
using Records.Initialization;
using Utilities.ExtensionsMethods;

#endregion

namespace Records
{
    public class QuestsMap : OverrodeOperator
    {
        [Inject] private ILogger _logger;
        private QuestRecordInitialize[] _collection;

        public QuestRecordInitialize[] Collection => _collection;

        public void Parse(TimeQuestsInitialize data) {
            if (data != null) _collection = data.quests;
        }

        public QuestRecordInitialize GetById(int id) {
            if (_collection.IsNullOrEmpty()) {
                _logger.Error("COLLECTION IS NULL");
                return null;
            }

            // Null entries are skipped; with duplicate ids the first in array order is returned.
            var count = _collection.Where(i => i != null && i.id == id);

            if (count == null || count.Count() == 0) {
                _logger.Error("ITEM NOT FOUND");
                return null;
            }

            return count.FirstOrDefault();
        }
    }
}
