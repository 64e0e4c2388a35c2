/*
 * Same test as MatchBuff except that buffType must match exactly; only actorParam and actorId of
 * zero or less act as wildcards, and a null buff or filter never matches.
 */
using Pirates.Managers;
using Pirates.Records;

namespace Locations.Logics
{
    public class MatchBuffCraft : IBuffMatch
    {
        public Pirates.Records.BuffRecord FilterBuff { get; set; }
        public bool Instant { get; set; }

        public bool Match(BuffRecord buff)
        {
            if (buff == null) return false;

            if (FilterBuff == null) return false;

            return buff.actionType == FilterBuff.actionType
                   && buff.actorType == FilterBuff.actorType && buff.buffType == FilterBuff.buffType
                   && (buff.actorParam == FilterBuff.actorParam || buff.actorParam <= 0)
                   && (buff.actorId == FilterBuff.actorId || buff.actorId <= 0);
        }
    }
}
