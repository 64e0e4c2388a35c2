using Locations.Battle;
using Locations.Battle.Mediator;
using Locations.PathSearchers;
using Pirates.Records;
using Pirates.Types;
using UnityEngine;
using Locations;
using Pirates;

namespace Locations.Battle
{
		public class TFightDamage : TFightDamageBase
		{
		protected TFightActor FAttackerActor;
	  protected TFightContext FightInfo;
	     
    /// <summary>
    /// Base damage is per-unit damage times the number of living units; 10 damage from 5 units
    /// gives 50.
    /// </summary>
    public TFightDamage(TFightContext fightInfo, TFightActor fightActor, Records.Initialization.DamageRecord damageRecord) : base(damageRecord, fightActor.Damage * fightActor.AliveCount)
    {    
    	FAttackerActor = fightActor;
    	FightInfo = fightInfo;
    }
    
    protected override TActorType GetActorType()
    {
    	return FAttackerActor.ActorType;
    }
    
    protected override int GetActorId()
    {
    	return FAttackerActor.FightObjectId;
    }
    
    protected TFightActor Attacker 
    {
    	get { return FAttackerActor; }
    }
    
    private double BuffCoef(TFightActor AActor1, TFightActor AActor2, BuffType ABuffType, BuffType AIgnoreBuffType)
    {
    	// Multiplies the first actor's buff percent by the second actor's percent for the ignore
    	// buff.
    	double result = AActor1.Buffs.GetBuff(AActor1.ObjectType, ABuffType, AActor1.ActorId).Percent *
    		              AActor2.Buffs.GetBuff(AActor2.ObjectType, AIgnoreBuffType, AActor2.ActorId).Percent;
    	return result;
    }    
    
    public virtual void ApplyDamage(TFightActor AToActor)
    {
        // Scaled by the damage type, then by attack buffs, and divided by the matching debuffs.
        double damage = FDamage;
        
        // Damage type coef
		damage *= FDamageInfo.GetDamageCoef(AToActor.ObjectType, AToActor.ActorId);
		
        // Change damage, if Attacker has DamageBuff or ignore Enemy DamageDebuff
        damage *= BuffCoef(FAttackerActor, AToActor, BuffType.DamageBuff, BuffType.DamageBuffIgnore);
        
        // Change damage, if Attacker has DamageDebuff or ignore Enemy DamageBuff
        damage /= BuffCoef(AToActor, FAttackerActor, BuffType.DamageDebuff, BuffType.DamageDebuffIgnore);
        
        // Change enemy hp, if Enemy has HpBuff or ignore Attacker HpDebuff
        double toActorHp = AToActor.Hp;
		// A target's hit points and armor together soften the hit.
		toActorHp *= BuffCoef(AToActor, FAttackerActor, BuffType.HpBuff, BuffType.HpBuffIgnore);
		
		// Change enemy hp, if Enemy has HpDebuff or ignore Attacker HpBuff
		toActorHp /= BuffCoef(FAttackerActor, AToActor, BuffType.HpDebuff, BuffType.HpDebuffIgnore);
		
		// Change enemy armor, if Enemy has ArmorBuff or ignore Attacker ArmorBuffIgnore
		double toActorDef = AToActor.Defense;
		toActorDef *= BuffCoef(AToActor, FAttackerActor, BuffType.ArmorBuff, BuffType.ArmorBuffIgnore);
		
        // The amount passed to OnDamage is damage divided by the buffed hit points plus buffed
        // defense. For example, 100 damage against 40 hit points and 10 defense passes 2.
        AToActor.OnDamage(damage / (toActorHp + toActorDef));
	}    
    
    public bool CheckRange(int range, Point coords1, Point coords2)
    {
    	// Compares squared lengths so no square root is needed; the range edge counts as in range.
    	return (coords1 - coords2).SqrLength <= MathHelper.Sqr(range); 
    }

		public override void Apply()
    {
    }
}
}
