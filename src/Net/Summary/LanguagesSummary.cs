/*
 * Lists the available languages, each with a display name, a code, an icon, an order and a
 * checksum.
 */
using Net;

namespace Net.Summary {
	public class LanguagesSummary {
		public Language[] languages;
	}

	public class Language {
		public string name;
		public string language;
		public string icon;
		public int orderId;
		public string checksum;

		public Language() {
		}

		/// <summary>
		/// Copy constructor that copies all five fields from the given language, so the new
		/// instance can be changed without touching the source.
		/// </summary>
		public Language(Language language) {
			name = language.name;
			this.language = language.language;
			icon = language.icon;
			orderId = language.orderId;
			checksum = language.checksum;
		}
	}
}
