/*
 * Short clan reference made of an id, a name and an icon string.
 */
namespace Net.Summary {
	public class ClanShortInfoSummary {
		public int id;
		public string name;
		public string icon;
	}
}
