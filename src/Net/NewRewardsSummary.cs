/*
 * Lists reward ids, and separately ties a reward to an object with a viewed flag.
 */
namespace Net {
	public class NewRewardsSummary {
		public int[] ids;
	}

	public class UserRewardSummary {
		public int rewardId;

		public int objectId;

		public bool viewed;
	}
}
