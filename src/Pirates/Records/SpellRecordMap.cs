/*
 * Spell definitions with per-level data, plus a map that indexes parsed spells by id. Parse
 * replaces both the raw array and the id dictionary, GetById reads the dictionary, and Dispose
 * drops both. After Dispose GetById returns null, and the dictionary is not recreated by the map
 * itself.
 */
namespace Pirates.Records
{
    #region using

    using System;
    using System.Collections.Generic;
    using System.Linq;

    #endregion


    public class SpellLevelRecord
    {
        public int[]  parameters;
        public string prefabShop;
        public int    damageId;
        public int    spellActionId;
    }

    public class SpellRecord : global::Records.IShowedInInfoWindow
    {
        #region Public fields

        public int              id;
        public string           name;
        public string           description;
        public int              creationTime;
        public int              targetsType;
        public string           prefab;
        public string           prefabActiveSpell;
        public int[]            paramsDescriptions;
        public bool             usableOnLocation;
        public string[]         infoProgress;
        public string[]         infoText;
        public SpellLevelRecord[] levels;

        #endregion
        #region Public methods

        /// <summary>
        /// A level past the end falls back to level 0, not to the highest one; with 3 levels,
        /// GetLevel(5) returns levels[0].
        /// </summary>
        public SpellLevelRecord GetLevel(int level)
        {
            if (levels == null || levels.Length == 0)
                return null;
            
            return levels.Length > level ? levels[level] : levels[0];
        }

        /// <summary>
        /// Highest index GetLevel serves directly, so 3 levels give 2 and no levels give 0.
        /// </summary>
        public int MaxLevel => levels == null || levels.Length == 0 ? 0 : levels.Length - 1;

        public string[] InfoProgress => infoProgress;
        public string[] InfoText => infoText;

        #endregion
    }

    public class SpellRecordMap : IDisposable
    {
        #region Public constructors

        public SpellRecordMap()
        {
            _spells = new Dictionary<int, SpellRecord>();
        }

        #endregion
        #region Public methods

        public SpellRecord GetById(int id)
        {
            var result = default(SpellRecord);
            if (_spells != null)
            {
                _spells.TryGetValue(id, out result);
            }

            return result;
        }

        public void Dispose()
        {
            _spells = null;
            _collection = null;
        }

        #endregion
        #region Private nested types

        /// <summary>
        /// Wraps a comparison delegate as an IComparer so spell lists can be sorted with a custom
        /// order; Compare simply forwards both records to the delegate.
        /// </summary>
        public class SpellComparer : IComparer<SpellRecord>
        {
            #region Public constructors

            public SpellComparer(Func<SpellRecord, SpellRecord, int> action)
            {
                _action = action;
            }
            #endregion
            #region Public methods

            public int Compare(SpellRecord x, SpellRecord y)
            {
                return _action.Invoke(x, y);
            }

            #endregion
            #region Private fields

            private readonly Func<SpellRecord, SpellRecord, int> _action;

            #endregion
        }

        #endregion
        /// <summary>
        /// Returns a new list of the indexed records each call, in no guaranteed order.
        /// </summary>
        public List<SpellRecord> GetAllSpellsRecordBase() => _spells.Values.ToList();

        #region Private fields

        private Dictionary<int, SpellRecord> _spells;
        /// <summary>
        /// Starts as an empty array so Collection is not null before the first Parse.
        /// </summary>
        private SpellRecord[] _collection = new SpellRecord[0];

        #endregion
        public void Parse(SpellRecord[] data)
        {
            _collection = data;
            _spells.Clear();
            if (_collection != null)
            {
                // A duplicate spell id makes Dictionary.Add throw, leaving the dictionary only
                // partly filled.
                foreach (var record in _collection)
                    _spells.Add(record.id, record);
            }
        }
        public SpellRecord[] Collection => _collection;
    }
}
