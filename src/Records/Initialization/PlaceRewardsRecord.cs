/*
 * Maps finishing places to rewards; each entry pairs one place with one reward id.
 */
#region using

using Injection;
using Pirates.Managers;
using Pirates.Records;
using Pirates.Types;

#endregion

namespace Records.Initialization {
    public class PlaceRewardItem {
        public int place;
        public int rewardId;
    }

    public class PlaceRewardsRecord {
        public PlaceRewardItem[] rewards;
    }
}
