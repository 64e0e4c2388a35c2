/*
 * Defense building that keeps one target, stored as its fight object id, with -1 meaning none.
 * Before an attack it picks again when the target is gone, invisible or out of range. It prefers
 * the record's preferred actor and otherwise the nearest matching unit. Once the shot's prepare
 * time has run out, damage for that target is built through the damage factory and queued on the
 * fight's damage list.
 */
using Locations.Battle;
using Pirates.Records;
using Locations.Battle.Mediator;
using Locations.PathSearchers;
using Pirates.Types;

namespace Locations.Battle
{
	public class TFightDefenseSingleTargetBuilding: TFightDefenseBuilding {
		private int _targetId;

		public TFightDefenseSingleTargetBuilding(FightBuildingInfo ABuildingInfo, TFightActors AFightActors, TFightContext AFightInfo):
			base(ABuildingInfo, AFightActors, AFightInfo)
		{
			_targetId = -1;
		}

		public override bool TargetAvailable() {
			return _targetId != -1;
		}

		/// <summary>
		/// A target is kept only while it is still in AttackUnits, visible, and inside the min/max
		/// range from this building.
		/// </summary>
		public override bool NeedSelectTargets() {
			TFightUnitBase unit;
			return !FFightActors.AttackUnits.TryGetValue(_targetId, out unit) 
				|| unit.Invisible
				|| !MathHelper.CoordsInRange(FCoords, unit.Coords, FInfo.minRange, FInfo.maxRange);
		}

		public override void SelectTargets() {
			// Выбираем любого, пока ближайшего
			int minDistance = int.MaxValue;
			TFightUnitBase resultTarget = null;
			bool preferredSelected = false;
			int preferredTargetId = FInfo.searchPreferredTargetId;
			
			TFightUnits attackTargets = FFightActors.AttackUnits;
			// Units are scanned in index order; the distance test is strict, so among equally good
			// candidates the earliest one keeps the slot.
			for (var i = attackTargets.StartIndex; i <= attackTargets.EndIndex; ++i) {
				TFightUnitBase unit = attackTargets[i];
				if (unit == null || unit.Invisible)
					continue; // Юнита нет или он невидим
				// Ground units qualify unless the building is air-only, and air units unless it is
				// ground-only; any other move type is skipped.
				if ((unit.MoveType == TMoveType.mtGround && FTargetsType != TTargetsType.ttAir)
				    || (unit.MoveType == TMoveType.mtAir && FTargetsType != TTargetsType.ttGround)) {
					// Юнит подходящего типа
					int currentDistance = (Coords - unit.Coords).SqrLength;
					// Squared distance is compared against squared range bounds, so no square root
					// is taken.
					if (MathHelper.InRange(currentDistance, FInfo.minRange * FInfo.minRange, FInfo.maxRange * FInfo.maxRange)) {
						// До юнита квадрат расстояния, лежит в допустимом интервале
						bool preferenceCondition = unit.ActorId == preferredTargetId;
						// Example: a plain unit at squared distance 4 is taken first. A preferred
						// unit at 100 then replaces it because no preferred target was held. A
						// later plain unit at 1 is refused because the held target is now
						// preferred.
						if ((preferredSelected == preferenceCondition && currentDistance < minDistance)
						    || (!preferredSelected && preferenceCondition)) {
							// выбранный имеет одинаковый с новым приоритет и он дальше -
							// или выбора предпочитаемого все еще нет и попался предпочитаемый, это уточка
							preferredSelected = preferenceCondition;
							minDistance = currentDistance;
							resultTarget = unit;
						}
					}
				}
			}
			// The stored id is the FightObjectId, while the preference check compared ActorId.
			if (resultTarget != null) {
				_targetId = resultTarget.FightObjectId;
				FTargetInfo.TargetId = _targetId;
				FTargetInfo.TargetType = TActorType.atAttackUnit;
			} else {
				// With nothing in range the target info is cleared, so TargetAvailable reports no
				// target.
				FTargetInfo.Reset();
				_targetId = -1;
			}
		}
		
		protected override void AddDamageInternal() {
			FFightActors.Damages.AddDamage(CreateDamage());
		}

		/// <summary>
		/// Returns null when the target is no longer in AllAttackUnits.
		/// </summary>
		private TFightDamageBase CreateDamage() {
			TFightUnitBase targetUnit;
			TFightDamageBase result = null;
			if (!FFightActors.AllAttackUnits.TryGetValue(_targetId, out targetUnit))
				return result;
			
			result = DamageFactory.Instantiate(this, targetUnit, FFightInfo, FFightActors);
			
			return result;
		}
		
		/// <summary>
		/// Damage lands once, after the prepare time set by StartAttack has counted down; clearing
		/// FIsAttacking stops it repeating until the next attack.
		/// </summary>
		public override void AddDamage() {
			if (FIsAttacking && FTimeToEndShot <= 0) {
				FFightActors.Damages.AddDamage(CreateDamage());
				FIsAttacking = false;
			}
		}
		public override int Hash() {
			return base.Hash() + _targetId;
		}
	}
}
