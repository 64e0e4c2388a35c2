/*
 * Matches a buff against FilterBuff: a null buff or filter never matches, actionType and actorType
 * must be equal, and a candidate actorParam, actorId or buffType of zero or less matches any
 * filter value.
 */
using Pirates.Managers;
using Pirates.Records;

namespace Locations.Logics
{
    public class MatchBuff : IBuffMatch
    {
        public Pirates.Records.BuffRecord FilterBuff { get; set; }
        public bool Instant { get; set; }

        public bool Match(BuffRecord buff)
        {
            if (buff == null) return false;

            if (FilterBuff == null) return false;

            // A buff with actorId 0 matches a filter with actorId 12 when the other fields agree.
            return buff.actionType == FilterBuff.actionType
                   && buff.actorType == FilterBuff.actorType
                   && (buff.actorParam == FilterBuff.actorParam || buff.actorParam <= 0)
                   && (buff.actorId == FilterBuff.actorId || buff.actorId <= 0)
                   && (buff.buffType == FilterBuff.buffType || buff.buffType <= 0);
        }
    }
}
