/*
 * A single-target damage shot that differs from its base only in its view: InitializeView creates
 * a FightGrenadierBulletShotMediator from MediatorFactory and aims it from the attacker to the
 * target.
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
	public class FightGrenadierShot : TFightDamageSingleTargetShot
	{
		public FightGrenadierShot(TFightContext fightInfo, TFightActor AAttacker, TFightActor ADefender, Records.Initialization.DamageRecord damageInfo) : base(fightInfo, AAttacker, ADefender, damageInfo)
		{
		}
				
		#region public
		
		public override void InitializeView()
		{
			this.Mediator = MediatorFactory
				.Instantiate<FightGrenadierBulletShotMediator>(this)
				.SetTarget(this.FAttackerActor, this.Target);
		}
		
		#endregion
	}
}
