/*
 * Data for hostile marches aimed at the player: EnemyMarcherData holds one marcher's bonuses and
 * unit total, and EnemyMarchData adds timing, detalization level and support marchers.
 */
using Pirates.Records;

namespace Map
{
	public class EnemyMarcherData : MapCampaignData
	{
		public string AvatarEnemy { get; internal set; }
		public BuffRecord[] Bonuses { get; internal set; }
		public BuffRecord[] HeroBonuses { get; internal set; }
		public int TotalUnits { get; internal set; }
	}

	public sealed class EnemyMarchData : EnemyMarcherData, IMarchProgress
	{
		public double DurationTime { get; internal set; }
		public int DetalizationLevel { get; internal set; }
		public EnemyMarcherData[] Marchers { get; internal set; }

		#region IMarchProgress implementation

		/// <summary>
		/// Always false for enemy marches.
		/// </summary>
		public bool IsReturned {
			get {
				return false;
			}
		}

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
