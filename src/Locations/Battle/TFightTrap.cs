/*
 * Trap that waits hidden until a matching attack unit comes within its trigger range, then becomes
 * visible and counts down to its damage step. ActionsPerStep handles both the search and the
 * countdown. Subclasses deal damage in AddDamage when the counter reaches 0, and the other step
 * hooks do nothing here.
 */
using Locations.Battle;
using Pirates.Types;
using Locations.PathSearchers;
using Pirates.Records;
using BFInf = Pirates.Records.BuildingRecord;
using BFInfLvl = Pirates.Records.BuildingLevelRecord;
using Locations.Battle.Mediator;
using Injection;

namespace Locations.Battle
{
	public class TFightTrap : TFightTrapBase
	{
		protected TFightActors FFightActors;

		/// <summary>
		/// -1 means the trap is waiting; StartDamage sets it to 2.
		/// </summary>
		protected int FStepsToDamage;
		protected TFightUnitBase FDamageInitiator;
		
		private FightBuffsInfo _buffs;
		
		public TFightTrap(FightBuildingInfo baseBuilding, TFightActors fightActors, TFightContext fightInfo):
			base(baseBuilding, fightInfo)
		{
			FFightActors = fightActors;
			FStepsToDamage = -1; //мина не сработала
		}

		/// <summary>
		/// A unit qualifies when it is present and visible, has a move type the trap's targets type
		/// allows, and is within the trigger range of the trap's coordinates.
		/// </summary>
		protected bool CheckUnit(TFightUnitBase AUnit) {
			// Юнит есть и не невидим и
			return ((AUnit != null) && (!AUnit.Invisible)
			        // подходящего для ловушки типа
			        && ((AUnit.MoveType == TMoveType.mtGround && FInfo.targetsType != (int)TTargetsType.ttAir)
			            || (AUnit.MoveType == TMoveType.mtAir && FInfo.targetsType != (int)TTargetsType.ttGround))
			        // Юнит в радиусе ловушки
			        && (MathHelper.CoordsInRange(FCoords, AUnit.Coords, FInfo.triggerRange)));
		}

		protected void StartDamage() {
			FStepsToDamage = 2;
			IsInvisible = false;
		}

		public override void BeforeStepActions() {
		}
		public override void ApplyImmediateBoosts() {
		}
		public override void AddDamage() {
		}
		public override void ApplyStepBoosts() {
		}
		public override void ActionsPerStep() {
			//ждем юнита
			if (FStepsToDamage < 0) {
				TFightUnits defUnits = FFightActors.AttackUnits;
				// The lowest-index matching unit becomes the initiator, which the subclasses pass
				// as the damage target.
				for (int i = defUnits.StartIndex; i <= defUnits.EndIndex; ++i) {
					if (CheckUnit(defUnits[i])) { //юнит между min и max нашел
						FDamageInitiator = defUnits[i];
						StartDamage();
						
						break;
					}
				}
			}
			// Runs every step, so after triggering the counter is 1 at the end of that step and 0
			// after the next step's ActionsPerStep; the search runs again whenever the counter is
			// negative.
			FStepsToDamage--;
		}
		
		public override int Hash() {
			return base.Hash() + FStepsToDamage + 
				(FDamageInitiator != null ? FDamageInitiator.FightObjectId : 0);
		}
		
		public override void Dispose () {
			base.Dispose ();
			FFightActors = null;
			FDamageInitiator = null;
		}

        protected override FightBuffsInfo GetBuffs()
        {
			// Built once from the defender's buffs with -1 as the march id, then cached.
			return _buffs ?? (_buffs = new FightBuffsInfo(FFightInfo.Defender.GetBuffs(-1)));
        }

		protected override GameObjectType GetGOType()
		{
			return Pirates.Types.GameObjectType.Building;
		}
	}
}
