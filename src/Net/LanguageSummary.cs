/*
 * Holds one language's texts as id and value pairs, plus a checksum string.
 */
namespace Net {
	public class LanguageSummary {
		public string language;
		public LanguageItem[] texts;
		public string checksum;
	}

	public class LanguageItem {
		public string id;
		public string value;
	}
}
