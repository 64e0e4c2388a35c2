/*
 * Minimal clan reference made of an id, a name and an icon.
 */
namespace Pirates.Net.Summary {
	public class ShortClanInfo {
		public int id;
		public string name;
		public string icon;
	}
}
