/*
 * Reports a failed name change with its type, the current name and the error text.
 */
namespace Net {
	public class ChangeNameErrorSummary {
		public ChangeNameType type;
		public string currentName;
		public string error;
	}
}
