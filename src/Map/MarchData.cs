/*
 * Snapshot of one of the player's own marches as built by MapUserActiveMarches.GetData, adding
 * type, duration, target, carried resources and state flags to the shared campaign data.
 */
using Pirates.Managers.Data;
using Pirates.Records;
using Records;

namespace Map
{
	public sealed class MarchData : MapCampaignData, IMarchProgress
	{
	    public bool IsReturned { get; internal set; }
		public MarchType Type { get; internal set; }
		public double DurationTime { get; internal set; }
		public int EnemyUserId { get; internal set; }
		public string AvatarEnemy { get; internal set; }
		public TroopsData[] Resources { get; internal set; }
		public bool IsAutoAttack { get; internal set; }
		public bool IsWaitingForAttack { get; internal set; }

		#region IMarchProgress implementation

		/// <summary>
		/// Exposes the inherited Id through IMarchProgress.
		/// </summary>
		int IMarchProgress.Id 
		{
			get 
			{
		        return Id;
			}
		}

		#endregion
	}
}
