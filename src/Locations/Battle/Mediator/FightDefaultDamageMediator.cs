/*
 * Damage mediator that keeps all of the base behaviour unchanged.
 */
using Locations.Battle.Mediator;

namespace Locations.Battle.Mediator
{
	public class FightDefaultDamageMediator : FightDamageMediator
	{
	}
}
