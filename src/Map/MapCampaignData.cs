/*
 * Common base for map campaign entries such as garrisons: id, server, coordinates and creation
 * time, plus the sending player. UserId and UserHero are read through Sender, so Sender must be
 * set first.
 */
namespace Map {
	public abstract class MapCampaignData {

		protected MapCampaignData() {
		}
	
		public int Id { get; internal set; }
		public double CreatedTime { get; internal set; }
	
		public Point Coordinates { get; internal set; }
		public int ServerId { get; internal set; }
	
		public MapCampaignPlayerData Sender{ get; internal set; }
		
		public int UserId{ get { return Sender.UserId; } }
	
		public MapCampaignHeroData UserHero { get { return Sender.Hero; } }
	}
}
