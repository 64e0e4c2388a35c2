/*
 * Plain data holders for clan assaults: a player identity, a participant that adds a duration to
 * campaign data, and the assault summary with its participants, troop and participant totals, and
 * status.
 */
namespace Map
{
	public class AssaultPlayer
	{
		public int Id;
		public string Name;
		public string Avatar;
	}

	public class AssaultParticipantData : MapCampaignData
	{
        public double DurationTime;
	}

	public sealed class AssaultClanData : AssaultParticipantData
	{
		public AssaultPlayer DefendingPlayer { get; internal set;}
		public AssaultParticipantData[] Participants { get; internal set;}
		public int TotalCountTroops { get; internal set;}
		public int TotalParticipants { get; internal set;}
		public int MaxParticipants { get; internal set;}
		public AssaultStatus Status { get; internal set;}
	}
}
