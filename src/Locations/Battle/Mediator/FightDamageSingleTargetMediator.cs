/*
 * Damage mediator that stores an attacker and a defender and exposes them through the base's
 * Attacker and Defender. SetTarget returns the instance for chaining, and Dispose clears both
 * after the base teardown.
 */
using Locations.Battle.Mediator;

namespace Locations.Battle.Mediator
{
	public class FightDamageSingleTargetMediator : FightDamageMediator
	{
		private TFightActor _target;

		private TFightActor _attacker;

		public FightDamageMediator SetTarget(TFightActor attacker, TFightActor target)
		{
			_attacker = attacker;
			_target = target;
			return this;
		}

		public override TFightActor Attacker
		{
			get
			{
				return _attacker;
			}
		}

		public override TFightActor Defender
		{
			get
			{
				return _target;
			}
		}

		public override void Dispose()
		{
			base.Dispose();
			_target = null;
			_attacker = null;
		}
	}
}
