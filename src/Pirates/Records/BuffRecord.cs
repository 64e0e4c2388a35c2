/*
 * Buff definition records and a lookup map over them. Parse takes the full record set and indexes
 * it by id in a growable array. It then marks the buffs listed by instant game bonuses and groups
 * the records under packed 64-bit keys. The keys are built from object type, action type, buff
 * type, object id, object param and the instant flag. The GetBuffs overloads rebuild the same key
 * from their arguments and return the matching group, or null when none exists. Dispose empties
 * every index.
 */
using System;
using System.Collections.Generic;
using Pirates.Managers;
using Pirates.Types;
using Records.Initialization;

namespace Pirates.Records
{
	public class BuffRecord
	{
		public int id;

		public GameObjectType gameObject;

		public int gameObjectId;

		public int gameObjectParam;

		public GameObjectType actorType;

		public GameActionType actionType;

		public int actorId;

		public int actorParam;

		public BuffType buffType;

        public BuffMathType valueType;

		public float value;

		public int buffId;

		public string name;

		public bool heroRequired;

		public string icon;

        public bool instant;

        public BuffFormatType formatType;

        /// <summary>
        /// Records start as non-instant; Parse sets instant on buffs that instant game bonuses
        /// reference.
        /// </summary>
        public BuffRecord()
        {
            instant = false;
        }

		public override string ToString ()
		{
			return string.Format ("[BuffRecord] {0} {1} {2} {3}", buffType, actorType, actionType, name);
		}
	}

    public class BuffRecordMap : IDisposable
    {
        struct Index
        {
            public int gameObject;
            public int gameObjectId;
            public int gameObjectParam;
        }

        /// <summary>
        /// Indexed directly by buff id; it starts at 2048 slots and grows in Parse when an id does
        /// not fit.
        /// </summary>
        BuffRecord[] _mapById;

        /// <summary>
        /// Groups keyed by instant flag, object type, action type, buff type and object id.
        /// </summary>
        readonly Dictionary<long, BuffRecord[]> _mapGameObjectActionTypeBuffTypeGameId;
        /// <summary>
        /// Groups keyed by instant flag, object type, action type and buff type.
        /// </summary>
        readonly Dictionary<long, BuffRecord[]> _mapGameObjectActionTypeBuffType;
        /// <summary>
        /// Groups keyed by instant flag, object type and object id.
        /// </summary>
        readonly Dictionary<long, BuffRecord[]> _mapGameObjectGameObjectId;
        /// <summary>
        /// Groups keyed by instant flag, object type, object id and object param.
        /// </summary>
        readonly BuffDictionary _mapGameObjectGameObjectIdGameObjectParam;

        /// <summary>
        /// The last parsed record array, which Collection returns as is.
        /// </summary>
        BuffRecord[] _collection;

        public BuffRecordMap()
        {
            _collection = new BuffRecord[0];
            _mapById = new BuffRecord[2048];

            _mapGameObjectActionTypeBuffTypeGameId = new Dictionary<long, BuffRecord[]>(128);
            _mapGameObjectActionTypeBuffType = new Dictionary<long, BuffRecord[]>(128);
            _mapGameObjectGameObjectIdGameObjectParam = new BuffDictionary();
            _mapGameObjectGameObjectId = new Dictionary<long, BuffRecord[]>(128);
        }

        /// <summary>
        /// A null data array leaves every index as it was. Otherwise all indexes are rebuilt from
        /// scratch, so each call replaces earlier records rather than merging with them.
        /// </summary>
        public void Parse(BuffRecord[] data, GameBonus[] gameBonuses)
        {
            if (data != null)
            {
                _mapGameObjectActionTypeBuffTypeGameId.Clear();
                _mapGameObjectActionTypeBuffType.Clear();
                _mapGameObjectGameObjectIdGameObjectParam.SetSize(data.Length);
                _mapGameObjectGameObjectId.Clear();

                _collection = data;

                // Clearing first drops ids from a previous parse that the new data lacks.
                Array.Clear(_mapById, 0, _mapById.Length);

                foreach (BuffRecord record in data)
                {
                    // Grows to twice the id, so id 3000 against 2048 slots gives 6000 slots;
                    // nothing here shrinks it again.
                    if(record.id >= _mapById.Length)
                    {
                        Array.Resize(ref _mapById, record.id * 2);
                    }

                    _mapById[record.id] = record;
                }

                // Instant flags must be set before the grouping calls below, because every key
                // includes the flag.
                if (gameBonuses != null)
                {
                    foreach (GameBonus bonus in gameBonuses)
                    {
                        if (bonus.instant)
                        {
                            foreach (var buffId in bonus.buffs)
                            {
                                _mapById[buffId].instant = true;
                            }
                        }
                    }
                }

                MapByGameObjectActionTypeBuffTypeObjectId(data);
                MapByGameObjectActionTypeBuffType(data);
                MapByGameObjectObjectIdObjectParam(data);
                MapByGameObjectObjectId(data);
            }
        }

        public BuffRecord[] Collection
        {
            get
            {
                return _collection;
            }
        }

        /// <summary>
        /// Returns null, not an empty array, when no record has this exact key. Instant defaults to
        /// false, so instant buffs are found only when asked for.
        /// </summary>
        public BuffRecord[] GetBuffs(GameObjectType gameObjectType, GameActionType gameActionType, BuffType buffType, int gameObjectId, bool instant = false)
        {
            BuffRecord[] buffs;

            _mapGameObjectActionTypeBuffTypeGameId.TryGetValue(GetIndex(gameObjectType, gameActionType, buffType, gameObjectId, instant), out buffs);

            return buffs;
        }

        /// <summary>
        /// Matches on object type, object id, param and the instant flag.
        /// </summary>
        public BuffRecord[] GetBuffs(GameObjectType gameObject, int gameObjectId, int gameObjectParam, bool instant = false)
        {
            BuffRecord[] buffs;

            _mapGameObjectGameObjectIdGameObjectParam.TryGetValue(GetIndex(gameObject, gameObjectId, gameObjectParam, instant), out buffs);

            return buffs;
        }

        /// <summary>
        /// Matches on object type and object id only, across all action and buff types.
        /// </summary>
        public BuffRecord[] GetBuffs(GameObjectType gameObject, int gameObjectId, bool instant = false)
        {
            BuffRecord[] buffs;

            _mapGameObjectGameObjectId.TryGetValue(GetIndex(gameObject, gameObjectId, instant), out buffs);

            return buffs;
        }

        /// <summary>
        /// Ids outside the array, negatives included, give null instead of throwing.
        /// </summary>
        public BuffRecord GetBuff(int id)
        {
            BuffRecord record = null;

            if(id >= 0 && id < _mapById.Length)
            {
                record = _mapById[id];
            }

            return record;
        }

        /// <summary>
        /// Name of the first buff in the group, or an empty string when the group is missing or
        /// empty.
        /// </summary>
        public string GetBuffName(GameObjectType gameObject, int gameObjectId, int gameObjectParam, bool instant = false)
        {
            var buffs = GetBuffs(gameObject, gameObjectId, gameObjectParam, instant);
            if(buffs?.Length > 0)
                return buffs[0].name;
            return string.Empty;
        }

        /// <summary>
        /// Keeps the id array at its grown size but clears every slot.
        /// </summary>
        public void Dispose()
        {
            Array.Clear(_mapById, 0, _mapById.Length);

            _mapGameObjectActionTypeBuffTypeGameId.Clear();
            _mapGameObjectActionTypeBuffType.Clear();
            _mapGameObjectGameObjectIdGameObjectParam.Clear();
            _mapGameObjectGameObjectId.Clear();

            _collection = new BuffRecord[0];
        }

        /// <summary>
        /// Packs the fields into one long: instant at bit 56, object type at 48, action type at 32,
        /// buff type at 16 and the id in the low bits. For example, type 2, action 3, buff 5 and id
        /// 7, not instant, give (2&lt;&lt;48)|(3&lt;&lt;32)|(5&lt;&lt;16)|7.
        /// </summary>
        long GetIndex(GameObjectType objectType, GameActionType actionType, BuffType buffType, int id, bool instant)
        {
            return ((long)(instant ? 1 : 0) << 56) | ((long)objectType << 48) | ((long)actionType << 32) | ((long)buffType << 16) | id;
        }

        /// <summary>
        /// Same packing without the id, with every field shifted 16 bits lower, so instant sits at
        /// bit 48.
        /// </summary>
        long GetIndex(GameObjectType objectType, GameActionType actionType, BuffType buffType, bool instant)
        {
            return ((long)(instant ? 1 : 0) << 48) | ((long)objectType << 32) | ((long)actionType << 16) | (int)buffType;
        }

        /// <summary>
        /// Object type at bit 32, object id at 16 and param in the low bits, with instant at 48.
        /// </summary>
        long GetIndex(GameObjectType objectType, int gameObejctId, int gameObjectParam, bool instant)
        {
            return ((long)(instant ? 1 : 0) << 48) | ((long)objectType << 32) | ((long)gameObejctId << 16) | gameObjectParam;
        }

        /// <summary>
        /// Instant at bit 32, object type at 16 and object id in the low bits.
        /// </summary>
        long GetIndex(GameObjectType objectType, int gameObejctId, bool instant)
        {
            return ((long)(instant ? 1 : 0) << 32) | ((long)objectType << 16) | gameObejctId;
        }

        /// <summary>
        /// Groups records by key into lists first, then stores each list as an array, so records
        /// that share a key keep their order from data.
        /// </summary>
        void MapByGameObjectActionTypeBuffTypeObjectId(BuffRecord[] collection)
        {
            Dictionary<long, List<BuffRecord>> grouped = new Dictionary<long, List<BuffRecord>>();

            foreach (var record in collection)
            {
                long index = GetIndex(record.gameObject, record.actionType, record.buffType, record.gameObjectId, record.instant);

                List<BuffRecord> records;
                if (!grouped.TryGetValue(index, out records))
                {
                    records = new List<BuffRecord>(64);
                    grouped[index] = records;
                }

                records.Add(record);
            }

            // Dictionary.Add throws on an existing key, which is why Parse clears this map before
            // the call.
            foreach (var item in grouped)
            {
                _mapGameObjectActionTypeBuffTypeGameId.Add(item.Key, item.Value.ToArray());
            }
            grouped.Clear();
        }

        void MapByGameObjectActionTypeBuffType(BuffRecord[] collection)
        {
            Dictionary<long, List<BuffRecord>> grouped = new Dictionary<long, List<BuffRecord>>();

            foreach (var record in collection)
            {
                long index = GetIndex(record.gameObject, record.actionType, record.buffType, record.instant);

                List<BuffRecord> records;
                if (!grouped.TryGetValue(index, out records))
                {
                    records = new List<BuffRecord>(64);
                    grouped[index] = records;
                }

                records.Add(record);
            }

            foreach (var item in grouped)
            {
                _mapGameObjectActionTypeBuffType.Add(item.Key, item.Value.ToArray());
            }

            grouped.Clear();
        }

        void MapByGameObjectObjectIdObjectParam(BuffRecord[] collection)
        {
            Dictionary<long, List<BuffRecord>> grouped = new Dictionary<long, List<BuffRecord>>();

            foreach (var record in collection)
            {
                long index = GetIndex(record.gameObject, record.gameObjectId, record.gameObjectParam, record.instant);

                List<BuffRecord> records;
                if (!grouped.TryGetValue(index, out records))
                {
                    records = new List<BuffRecord>(64);
                    grouped[index] = records;
                }

                records.Add(record);
            }

            foreach (var item in grouped)
            {
                _mapGameObjectGameObjectIdGameObjectParam.Add(item.Key, item.Value.ToArray());
            }

            grouped.Clear();
        }

        void MapByGameObjectObjectId(BuffRecord[] collection)
        {
            Dictionary<long, List<BuffRecord>> grouped = new Dictionary<long, List<BuffRecord>>();

            foreach (var record in collection)
            {
                long index = GetIndex(record.gameObject, record.gameObjectId, record.instant);

                List<BuffRecord> records;
                if (!grouped.TryGetValue(index, out records))
                {
                    records = new List<BuffRecord>(64);
                    grouped[index] = records;
                }

                records.Add(record);
            }

            foreach (var item in grouped)
            {
                _mapGameObjectGameObjectId.Add(item.Key, item.Value.ToArray());
            }

            grouped.Clear();
        }
    }
}
