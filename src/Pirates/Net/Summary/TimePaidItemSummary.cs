/*
 * Describes a time-paid item with its position and remaining time; Copy duplicates all three
 * fields into a new instance.
 */
namespace Pirates.Net.Summary {
	public class TimePaidItemSummary {
		public int id;
		public int position ;
		public int remainingTime;


		public TimePaidItemSummary Copy()
		{
			return new TimePaidItemSummary {id = id, position =position ,remainingTime = remainingTime};
		}
	}
}
