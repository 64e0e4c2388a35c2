/*
 * A cannon shot type that inherits all of its behaviour from FightSingleDamageBulletShotMediator.
 */
using Locations.Logics;
using Locations.Managers;
using Constants;

using UnityEngine;

namespace Locations.Battle.Mediator
{
    public class FightCanonBulletShotMediator : FightSingleDamageBulletShotMediator
    {
    }
}
