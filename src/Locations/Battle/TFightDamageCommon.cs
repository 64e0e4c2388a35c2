/*
 * Splash damage hits every eligible actor within the record's splash radius of one point when
 * Apply runs. Which side is hit is fixed at construction: an attacker that is an attack unit or a
 * spell hits defense units, buildings and walls, and any other attacker hits attack units. The
 * fixed-coords variant aims at a point captured when it is built. The fixed-target variant reads
 * its target's coordinates only when Apply runs, so it lands wherever that actor stands at that
 * moment.
 */
using Locations.Battle.Mediator;

namespace Locations.Battle
{
	public class TFightDamageSplash : TFightDamage
	{
		readonly TFightActors _fightActors;
		readonly TTargetsType _damagedActorsType;
		readonly bool _applyToDefActors;

		protected TFightDamageSplash(TFightActor attacker, TFightContext fightInfo, TFightActors fightActors, TTargetsType damagedActorsType, bool applyToDefActors, Records.Initialization.DamageRecord record) : base(fightInfo, attacker, record)
		{
			_fightActors = fightActors;
			_damagedActorsType = damagedActorsType;
			_applyToDefActors = applyToDefActors;
		}

		bool CompareMoveAndTargetsTypes(TMoveType AMoveType, TTargetsType ATargetsType)
		{
			return ((AMoveType == TMoveType.mtGround) && (ATargetsType == TTargetsType.ttGround)) ||
				   ((AMoveType == TMoveType.mtAir) && (ATargetsType == TTargetsType.ttAir));
		}

		bool CheckUnitForDamage(TFightUnitBase unit)
		{
			// With ttAny every unit passes; otherwise only units whose move type matches the
			// target type are hit.
			var allowTargeting = _damagedActorsType == TTargetsType.ttAny;
			return allowTargeting || CompareMoveAndTargetsTypes(unit.MoveType, _damagedActorsType);
		}

		void ApplyDamageToUnits(Point coords, TFightUnits units)
		{
			for (var i = units.StartIndex; i <= units.EndIndex; ++i)
			{
				var unit = units[i];
				if (unit == null)
					continue;
				if (CheckUnitForDamage(unit) && CheckRange(FDamageInfo.splashRadius, coords, unit.Coords))
				{
					ApplyDamage(unit);
				}
			}
		}

		void ApplyDamageToBuildings(Point point)
		{
			var buildings = _fightActors.Buildings;
			for (var i = buildings.StartIndex; i <= buildings.EndIndex; ++i)
			{
				var building = buildings[i];
				if (building == null)
					continue;
				// Range is measured to the point of the building nearest the impact, so a large
				// building is hit when any part of it is within the radius. Invisible buildings
				// are skipped.
				if (!building.IsInvisible && CheckRange(FDamageInfo.splashRadius, point, building.GetNearestCoords(point)))
				{
					ApplyDamage(building);
				}
			}
		}

		void ApplyDamageToWalls(Point point)
		{
			var walls = _fightActors.Walls;
			// Walls are looked up by cell: the scan moves 8 units at a time and shifts by 3 to get
			// the cell index. For example, radius 10 around x 20 visits x 10, 18, 26 and 34, which
			// are cells 1 to 4. The extra 8 at the upper bound makes sure the last, partly covered
			// cell is visited.
			for (var x = point.x - FDamageInfo.splashRadius; x <= point.x + FDamageInfo.splashRadius + 8; x += 8)
			{
				for (var y = point.y - FDamageInfo.splashRadius; y <= point.y + FDamageInfo.splashRadius + 8; y += 8)
				{
					TFightWallBase wall;
					if (!walls.TryGetWall(x >> 3, y >> 3, out wall))
						continue;
					// Walls are checked against the radius plus 4, measured to their own
					// coordinates, so their reach is slightly wider than in the unit and building
					// checks.
					if (CheckRange(FDamageInfo.splashRadius + 4, point, wall.Coords))
						ApplyDamage(wall);
				}
			}
		}

		void ApplyDamageToDefenseActors(Point point)
		{
			ApplyDamageToUnits(point, _fightActors.DefenseUnits);
			ApplyDamageToBuildings(point);
			ApplyDamageToWalls(point);
		}

		protected void ApplySplashDamage(Point targetCoords)
		{
			if (_applyToDefActors)
			{
				ApplyDamageToDefenseActors(targetCoords);
			}
			else
			{
				ApplyDamageToUnits(targetCoords, _fightActors.AttackUnits);
			}
		}
	}

	public class TFightDamageSplashFixedCoords : TFightDamageSplash
	{
		readonly Point FPoint;

		public TFightDamageSplashFixedCoords(Point ATargetCoods, TFightActor attacker, TFightContext fightInfo, TFightActors fightActors, TTargetsType damagedActorsType,
			Records.Initialization.DamageRecord damageInfo)
			: base(attacker, fightInfo, fightActors, damagedActorsType, attacker.ActorType == TActorType.atAttackUnit || attacker.ActorType == TActorType.atSpell, damageInfo)
		{
			FPoint = ATargetCoods;
		}

		public override void Apply()
		{
			ApplySplashDamage(FPoint);
		}

		public override void InitializeView()
		{
			// The bullet mediator is aimed from the attacker to the point stored at construction.
			Mediator = MediatorFactory.Instantiate<FightSplashFixedDamageBulletMediator>(this).SetTarget(Attacker, FPoint);
		}
	}

	public class TFightDamageSplashFixedTarget : TFightDamageSplash
	{
		protected TFightActor FTarget;

		public TFightDamageSplashFixedTarget(TFightActor attacker, TFightActor ADefender, TFightContext fightInfo, TFightActors fightActors, TTargetsType damagedActorsType,
		                                     Records.Initialization.DamageRecord damageInfo)
			: base(attacker, fightInfo, fightActors, damagedActorsType, attacker.ActorType == TActorType.atAttackUnit || attacker.ActorType == TActorType.atSpell, damageInfo)
		{
			FTarget = ADefender;
		}

		public override void Apply()
		{
			ApplySplashDamage(FTarget.Coords);
		}

		public override void InitializeView()
		{
			Mediator = MediatorFactory.Instantiate<FightSplashDamageBulletMediator>(this).SetTarget(Attacker, FTarget);
		}
	}
}
