/*
 * Single-target damage shown as a fired bullet: it keeps the base Apply and only swaps the view
 * for a FightSingleDamageBulletShotMediator aimed from attacker to target. The cannon, grenadier
 * and shooter shots derive from it.
 */
using Locations.Battle;
using Locations.Battle.Mediator;
using Locations.Logics;
using Locations.PathSearchers;
using Pirates.Records;
using UnityEngine;
using Locations;
using Pirates;

namespace Locations.Battle
{
	public class TFightDamageSingleTargetShot : TFightDamageSingleTarget
	{
		public TFightDamageSingleTargetShot(TFightContext fightInfo, TFightActor AAttacker, TFightActor ADefender, Records.Initialization.DamageRecord damageInfo) : base(fightInfo, AAttacker, ADefender, damageInfo)
		{
		}
		
		#region public
		
		public override void InitializeView()
		{
			this.Mediator = MediatorFactory
				.Instantiate<FightSingleDamageBulletShotMediator>(this)
				.SetTarget(this.FAttackerActor, this.Target);
		}
		
		#endregion
	}
}
