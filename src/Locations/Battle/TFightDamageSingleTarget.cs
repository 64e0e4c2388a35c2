/*
 * Damage aimed at one defender: Apply runs the base Apply, applies the computed damage to that
 * target, then calls the attacker's OnDamageEnded. InitializeView creates a
 * FightDamageSingleTargetMediator aimed from attacker to target.
 */
using Locations.Battle;
using Locations.Battle.Mediator;
using Locations.PathSearchers;
using Pirates.Records;
using UnityEngine;
using Locations;
using Pirates;

namespace Locations.Battle
{
	public class TFightDamageSingleTarget : TFightDamage
	{
		private TFightActor FTarget;
    public TFightDamageSingleTarget(TFightContext fightInfo, TFightActor AAttacker, TFightActor ADefender, Records.Initialization.DamageRecord damageRecord) : base(fightInfo, AAttacker, damageRecord)
    {
        FTarget = ADefender;
    }
    
    public override void Apply()
    {
        base.Apply();
        ApplyDamage(FTarget);
        FAttackerActor.OnDamageEnded();
    }
    
    protected TFightActor Target
    {
    	get { return FTarget; }
    }
    
    public override void InitializeView()
    {
    	this.Mediator = MediatorFactory
    		.Instantiate<FightDamageSingleTargetMediator>(this)
    		.SetTarget(this.FAttackerActor, this.FTarget);
    }
    
}
}
