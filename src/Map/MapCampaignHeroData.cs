/*
 * Plain holder for a hero's icon, name and level, shown with a campaign entry.
 */
namespace Map { 
	public sealed class MapCampaignHeroData {
		
		public string Icon;
		public string Name;
		public int Level;
	
		public MapCampaignHeroData(string icon, string name, int level) {
			Icon = icon;
			Name = name;
			Level = level;
		}
	}
}
