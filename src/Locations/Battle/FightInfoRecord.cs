/*
 * Serializable data for one whole fight: ids, fight and play type, step, seed, both sides and the
 * recorded actions. Small payloads for members, clans, fight end and log id sit alongside it.
 */
using System;
using Pirates;

namespace Locations.Battle
{
	[Serializable]
	public class FightInfoRecord
	{
		public long id;
		public int logId;
		public int key;
		public TFightType type;
		public FightPlayType playType;
		public int step;
		public int seed;
		public FightAttackerRecord attacker;
		public FightDefenderRecord defender;
		public FightActionRecord[] actions;
		public MissmatchInfo ex;
		
		/// <summary>
		/// Delegates entirely to Utilities.ObjectUtils.Copy, so how deep the copy goes depends on
		/// that helper.
		/// </summary>
		public FightInfoRecord Clone()
		{
			return Utilities.ObjectUtils.Copy(this);
		}
	}
	
	[Serializable]
	public class FightMemberInfo
	{
		public int id;
		public Logics.BattleMemeberType type;
		public string name;
		public int level;
		public int rating;
		public int ccLevel;
		public bool isPremium;
		public FightClanInfo clanInfo;
	}
	
	[Serializable]
	public class FightClanInfo
	{
		public int id;
		public string name;
		public string icon;
	}
	
	[Serializable]
	public class FightEnd
	{
		public long id;
		public int step;
	}
	
	[Serializable]
	public class LogId
	{
		public int logId;
	}
}
