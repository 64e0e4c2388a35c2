/*
 * Holds one fight data record and exposes its scout requirements, damage definitions, triggers,
 * spell actions and hero experience coefficients. Parse only stores the record; the properties
 * read its arrays, and the Get methods search them linearly with LINQ, returning the first match
 * or null. DamageRecord turns percent multipliers for specific targets into a factor.
 */
namespace Records.Initialization
{
	using System.Linq;
	using Locations.Battle;
	using Pirates;
	using Pirates.Records;
	using Pirates.Types;
	using UnityEngine;

	public class DamageCoef
	{
	    public GameObjectType type;
	    public int id;
	    public int multiplier;
	}

	public class DamageRecord
	{
	    public int id;
	    public TDamageType type;
	    public int delaySteps; 
	    public int splashRadius;
	    public TPreferredTarget preferredTargets;
	    public int preferredTargetsId;
	    public int preferredTargetsCoef;
	    public string prefab;
	    public int gravity;
	    public string explosionPrefab;
		public DamageCoef[] coefs;
		
		public double GetDamageCoef(GameObjectType objectType, int actorId)
		{
			// coefs must be non-null. A matching multiplier of 150 gives 1.5, and no match gives
			// 1.0.
			foreach (var coef in coefs)
			{
				if (coef.type == objectType && coef.id == actorId)
					return coef.multiplier / 100.0;
			}
			return 1.0;
		}
	}

	public class FightDataRecord
	{
	    public ScoutRequirementRecord[] scoutRequirements;
		public DamageRecord[] damages;
	    public TriggerRecord[] triggers;
	    public SpellActionRecord[] spellsActions;
	    public HeroExpRecord[] heroesExpCoef;
	}

	public class FightsDataRecordMap
	{
		private FightDataRecord _fightData;

	    public void Parse(FightDataRecord data)
	    {
	        _fightData = data;
	    }

	    public ScoutRequirementRecord[] ScoutRequirements
	    {
	        get { return _fightData != null ? _fightData.scoutRequirements : null; }
	    }

	    public DamageRecord[] Damages
	    {
	        // Unlike the other properties, this one has no null check, so Parse must have stored
	        // non-null data before it is read.
	        get { return _fightData.damages; }
	    }

	    public TriggerRecord[] Triggers
	    {
	        get { return _fightData != null ? _fightData.triggers : null; }
	    }

        public SpellActionRecord[] SpellsActions
	    {
	        get { return _fightData != null ? _fightData.spellsActions : null; }
	    }

	    /// <summary>
	    /// FirstOrDefault needs a non-null array, so these lookups require the matching array to be
	    /// present; an unknown id returns null.
	    /// </summary>
	    public DamageRecord GetDamageById(int id)
	    {
	        return Damages.FirstOrDefault(s => s.id == id);
	    }

        public TriggerRecord GeTriggerById(int id)
        {
            return Triggers.FirstOrDefault(s => s.id == id);
        }

        public SpellActionRecord GetActionById(int id)
        {
            return SpellsActions.FirstOrDefault(s => s.id == id);
        }

	    public ScoutRequirementRecord GetScoutRequirementByLevel(int level)
	    {
	        return ScoutRequirements.FirstOrDefault(s => s.level == level);
	    }
	    
	    /// <summary>
	    /// Returns 0 when there is no data, no coefficient table or no entry for diff; with an
	    /// entry (2, 30), diff 2 gives 30.
	    /// </summary>
	    public int GetHeroExpCoef(int diff)
	    {
			if (_fightData == null)
				return 0;
			var heroesExpCoef = _fightData.heroesExpCoef;
			if (heroesExpCoef == null)
				return 0;
	    	var item = heroesExpCoef.FirstOrDefault(x => x.diff == diff);
			return item == null ? 0 : item.coef;
		}
	}
	
	public class HeroExpRecord
	{
		public int diff;
		public int coef;
	}
	
	public class ScoutRequirementRecord
	{
	    public int level;
	}

	public class SpellActionRecord
	{
	    public int id;
	    public int actionType;

	    public int actionTime;
	    public int numberOfApplications;
	    public int stepsBetweenApplications;
	    public int actionSteps;
	    public int range;
		public int targetsType;
	    public int damageId;
	    public int param1;
		public int param2;
	}

    public class TriggerRecord
    {
        public int id;
        public int type;
        public int targetsType;
        public int range;
        public int actionId;
    }
}
