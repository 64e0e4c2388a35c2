/*
 * Holds the values a VIP window view shows for one tier: level position, points range, labels,
 * tier caps and the bonus rows for a level.
 */
using System.Collections.Generic;


using Types;

namespace Pirates.UI.Entity
{
	public class VIPWindowEntity : OverrodeOperator
	{
		public VIPType vipType;
		public int currentLevel;
		public int levelCount;
		public int extendTime;
		public float currrentPoints;
		public float minPoints;
		public float maxPoints;
		public string currentDaySession;
		public string nextBonus;
		public bool IsSilverCompleateAndGoldNotActivated;
		public List<VIPBonusItemEntity> items;

		/// <summary>
		/// Fraction of the range reached, e.g. 30 current over 120 max gives 0.25; a zero maxPoints
		/// yields infinity or NaN rather than an exception.
		/// </summary>
		public float PercentPoints
		{
			get {
				return currrentPoints / maxPoints;
			}
		}

		public string ActivateButtonLbl
		{
			get;
			set;
		}
		
		public int SilverMaxLevel
		{
			get;
			set;
		}

		public int GoldMaxLevel
		{
			get;
			set;
		}

		public int ToGoldStatusCost
		{
			get;
			set;
		}
	}
}
