/*
 * Competition data: type, texts and images, ordered tasks worth points, rewards by league,
 * checkpoint and points, and top rewards by league and position, each listing items.
 */
namespace Records.Initialization
{
	using Common.Data;
	using Pirates;
	
	public sealed class CompetitionRecord
	{
		public int id;
		public CompetitionType type;
		public string name;
        public string icon;
	    public string image;
		public string description;
		public CompetitionTaskRecord[] tasks;
	    public CompetitionRewardRecord[] rewards;
        public CompetitionTopRewardRecord[] rewardsTop;
	}
	
	public sealed class CompetitionRewardRecord
	{
		public int league;    
        public int checkpoint;
        public int points;
        public ItemLevelCount[] items;
	}

	public class CompetitionTaskRecord
	{
		public int order;
		public string description;
		public int points;
	}

	public sealed class CompetitionTopRewardRecord
	{
		public int league;    
        public int position;
        public ItemLevelCount[] items;
	}
}
