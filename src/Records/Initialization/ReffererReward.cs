/*
 * Lists the reward ids granted at one level.
 */
#region using

using Injection;
using Pirates.Managers;
using Pirates.Records;
using Pirates.Types;

#endregion

namespace Records.Initialization {
    public class ReffererReward {
        public int level;
        public int[] rewardsIds;
    }
}
