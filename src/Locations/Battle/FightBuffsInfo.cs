/*
 * Combines a fixed array of fight buff records into one BuffValueD for each (actor, buff type, id)
 * query. GetBuff scans every record on the first request for a key and caches the result in a
 * dictionary keyed by GetIndex. Later requests for the same key return the cached value. The
 * record array is set once in the constructor and never replaced, so the cache stays consistent
 * with it.
 */
using System.Collections.Generic;
using System.Linq;
using Locations.PathSearchers;
using Pirates.Managers;
using Pirates.Records;
using Pirates.Types;

namespace Locations.Battle
{
    public class FightBuffsInfo
    {
        public FightBuffsInfo(FightBuffRecord[] buffs)
        {
            _items = buffs;
            _calculatedBuffs = new Dictionary<int, BuffValueD>(buffs.Length);
            // Holds each record's id in the same order as the records.
            _ids = buffs.Select(s => s.id).ToArray();
        }

        public int[] Ids
        {
            get { return _ids; }
        }

        /// <summary>
        /// Matching records add up in three ways. VALUE entries are rounded one by one and summed
        /// into Value. PERCENT entries are summed into Percent. MULT_PERCENT entries multiply a
        /// factor that then scales the summed Percent. For example, PERCENT 0.1 and 0.2 plus
        /// MULT_PERCENT 0.5 give Percent + 0.3, multiplied by 1.5.
        /// </summary>
        public BuffValueD GetBuff(GameObjectType actor, BuffType buffType, int id)
        {
            BuffValueD value;
            var key = GetIndex(actor, buffType, id);

            if (_calculatedBuffs.TryGetValue(key, out value))
            {
                return value;
            }

            value = new BuffValueD(0, 1, 0);
            double mult = 1;

            foreach (var item in _items)
                if (item.Suitable(actor, buffType, id))
                    switch (item.valueType)
                    {
                        case BuffMathType.VALUE:
                            value.Value += MathHelper.Round(item.value);
                            break;
                        case BuffMathType.PERCENT:
                            value.Percent += item.value;
                            break;
                        case BuffMathType.MULT_PERCENT:
                            mult *= (1 + item.value);
                            break;
                    }

            value.Percent = value.Percent * mult;
            // Caching after computing means each key is computed once. Add cannot throw here
            // because TryGetValue just missed.
            _calculatedBuffs.Add(key, value);

            return value;
        }
        
        /// <summary>
        /// Packs actor into bits 24 and up, buffType into bits 16 to 23 and id into the low bits.
        /// For example, actor 1, buffType 2 and id 5 give 0x01020005.
        /// </summary>
        private int GetIndex(GameObjectType actor, BuffType buffType, int id)
        {
            return (((int) actor) << 24) | (((int) buffType) << 16) | id;
        }

        private readonly FightBuffRecord[] _items;
        private readonly Dictionary<int, BuffValueD> _calculatedBuffs;
        private readonly int[] _ids;
    }
}
