/*
 * Window data carrying one SystemMessage record for the competition victory mail window. ToString
 * prints the record's id, type and three params, and it needs Record to be non-null.
 */
using System;
using Pirates.Managers;
using Pirates.Net.Summary;

namespace Pirates.UI.WindowsData
{
	public class CompetitionMailVictoryWindowData : WindowData
	{
		public CompetitionMailVictoryWindowData(SystemMessage record)
		{
			Record = record;
		}

		public SystemMessage Record { get; set; }

		public override string ToString()
		{
			return string.Format("[CompetitionMailVictoryWindowData: Id={0}, Type={1}, Param1={2}, Param2={3}, Param3={4}]", new object[]
			{
				Record.id,
				Record.type,
				Record.param1,
				Record.param2,
				Record.param3
			});
		}
	}
}
