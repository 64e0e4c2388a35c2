/*
 * Holds one row of a report unit list: a title, two integers and two preformatted strings, with no
 * validation.
 */
using UnityEngine;

namespace Pirates.UI.Entity
{
	public class ReportUnitListItemEntity
	{
		public ReportUnitListItemEntity()
		{
		}

		public string Title { get; set; }
		public int Level { get; set; }
		public int TrainPosition { get; set; }

		public string ValueFirst { get; set; }
		public string ValueSecond { get; set; }
	}
}
