/*
 * Lists items that each carry only a remaining time.
 */
namespace Net.Summary.User {
	public class ChangeNameInfoSummary {
		public ChangeNameInfoSummaryItem[] items;
	}

	public class ChangeNameInfoSummaryItem {
		public int remainingTime;
	}
}
