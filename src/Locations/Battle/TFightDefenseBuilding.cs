using Locations.Battle;
using Pirates.Records;
using Locations.Battle.Mediator;

namespace Locations.Battle
{
	/// <summary>
	/// Base class for shooting defenses. Each step it counts down the cooldown, picks a target,
	/// starts a shot and later applies damage once the shot delay has run out.
	/// </summary>
	public abstract class TFightDefenseBuilding: TFightBuilding {
		//Если материка будет несколько, то цели, по которым может работать здание, возможно, стоит выделить в параметры
		//Пока что специально захардкодил то, что при FDefParams.targetsType == 0 стреляем и по земле и по воде
		protected TTargetsType FTargetsType;        
		
		protected bool FIsAttacking;
		protected bool FIsFreezed;

		protected int FTimeToNextAttack;
		protected int FTimeToEndShot;
		protected int FRemainingShots;
		
		protected TTargetInfo FTargetInfo;
		
		protected TFightDefenseBuilding(FightBuildingInfo ABuildingInfo, TFightActors AFightActors, TFightContext AFightInfo):
			base(ABuildingInfo, AFightActors, AFightInfo)
		{
			FTimeToNextAttack = 0;
			FTimeToEndShot = 0;
			FIsAttacking = false;
			
			// When targetsType is 0 the building shoots at both ground and water targets.
			FTargetsType = (TTargetsType)FInfo.targetsType;
			FRemainingShots = FBaseBuilding.Shots;
			
			FTargetInfo = new TTargetInfo();
		}
		
		public bool IsAttacking  {get{return FIsAttacking;}}		
		public int RemainingShots  {get{return FRemainingShots;}}
		public bool IsFreezed  {get{return FIsFreezed;}}
		
		public virtual int Damage {get{return FInfoLevel.damage; }}

		public abstract bool TargetAvailable();
		public abstract bool NeedSelectTargets();

		public abstract void SelectTargets();
		
		public override void Freeze() {
			base.Freeze();
			FIsFreezed = true;
		}

		/// <summary>
		/// Действия, выполняемые перед действиями боевого юнита в шаге
		/// </summary>
		public override void BeforeStepActions() {
			base.BeforeStepActions();
			if (!FIsFreezed) {
				FTimeToNextAttack -= 250;
				FTimeToEndShot -= 250;
			}
			FIsFreezed = false;
		}
		
		/// <summary>
		/// Действия, выполняемые в шаге
		/// </summary>
		public virtual void OnStepActions() {}
		
		public virtual bool AttackAvailable() {
			// A building that is set to count shots stops attacking once its shots reach zero.
			return ((FTimeToNextAttack <= 0) && (!FIsFreezed) && ((!FInfo.needCountShots) || (FRemainingShots > 0)));
		}
		protected void StartAttack() {
			FIsAttacking = true;
			FTimeToEndShot = FInfo.prepareAttackTime;
			// Overshoot of up to one step is carried into the next cooldown. For example, a timer
			// at -100 with a gap of 1000 becomes 900. Anything later than that restarts the full
			// gap.
			if (FTimeToNextAttack >= -250) {
				// Учитываем задержку оборонного юнита
				FTimeToNextAttack += FInfo.timeBetweenAttacks;
			} else {
				// Если просрочка значительная (намного больше шага), придется отбросить учет остатка
				FTimeToNextAttack = FInfo.timeBetweenAttacks;
			}
			Mediator.Attack(FTargetInfo, FTimeToEndShot, FTimeToNextAttack);
		}
		/// <summary>
		/// The order is fixed: step hooks run, then the attack check, then target selection, then
		/// firing.
		/// </summary>
		public override void ActionsPerStep() {
			OnStepActions();
			if (AttackAvailable()) {
				if (NeedSelectTargets()) {
					SelectTargets();
				}
				if (TargetAvailable()) {
					StartAttack();
				}
			}
		}

		protected abstract void AddDamageInternal();
		/// <summary>
		/// Damage is applied only once the prepare time has elapsed, and only once per attack,
		/// because the attacking flag is reset.
		/// </summary>
		public override void AddDamage() {
			if ((FIsAttacking) && (FTimeToEndShot <= 0)) {
				AddDamageInternal();
				FIsAttacking = false;
			}
		}
		/// <summary>
		/// The hash is a plain sum, so different states can produce the same value. It has to
		/// change in the same way on every client.
		/// </summary>
		public override int Hash() {
			return base.Hash() +
				System.Convert.ToInt32(FTargetsType) +
				System.Convert.ToInt32(FIsAttacking) +
				FTimeToNextAttack +
				FTimeToEndShot +
				FRemainingShots +
				System.Convert.ToInt32(FIsFreezed);
		}
		
		public override void Dispose () {
			base.Dispose ();
			FTargetInfo = null;
		}
	}
}
