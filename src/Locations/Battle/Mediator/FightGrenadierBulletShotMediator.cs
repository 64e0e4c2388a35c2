/*
 * Single-target bullet shot mediator that adds no behaviour of its own.
 */
using Locations.Battle.Mediator;

namespace Locations.Battle.Mediator
{
	public class FightGrenadierBulletShotMediator : FightSingleDamageBulletShotMediator
	{
	}
}
