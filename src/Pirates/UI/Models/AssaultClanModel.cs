/*
 * View model for one clan assault row: the raw AssaultClanData plus display strings, avatars and
 * progress, which the logic object fills in.
 */
using System.Collections.Generic;
using System.Linq;

using Core;

using Map;

using Pirates.Managers.Data;

using UnityEngine;

namespace Pirates.UI.Models
{
    public sealed class AssaultClanModel : Observable
    {
        public AssaultClanData Info { get; internal set; }
        public AsyncSprite AttackingPlayerAvatar { get; internal set; }
        public AsyncSprite DefendingPlayerAvatar { get; internal set; }
        public string CountMembersName { get; internal set; }
        public string CountTroopsName { get; internal set; }
        public string LabelRemainingTime { get; internal set; }
        public float Progress { get; internal set; }
        public string TimerTitleLabel { get; internal set; }

        public int CountTroops
        {
            // Sums every troop Count over all participants, Info included; for example, Info's
            // sender with stacks of 10 and 5 and one joiner with 3 gives 18.
            get { return Participants.SelectMany(temp => temp.Sender.Troops).Sum(temp => temp.Count); }
        }

        public List<AssaultParticipantData> Participants
        {
            get
            {
                // A new list is built on each access, with Info itself first, followed by
                // Info.Participants.
                var list = new List<AssaultParticipantData>();

                list.Add(Info);
                list.AddRange(Info.Participants);

                return list;
            }
        }
    }
}
