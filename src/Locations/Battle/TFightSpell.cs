/*
 * Spell actor that applies its effect a fixed number of times at a fixed step interval.
 * BeforeStepActions decides whether the current step is an application step, and it marks the
 * spell for removal after the last one. Subclasses read NeedApplyNow in their boost and damage
 * hooks. The class also lazily provides the damage factory and the defender's buffs.
 */
using Injection;
using Locations.Battle;
using Pirates.Records;
using Locations.Battle.Mediator;
using System;

namespace Locations.Battle
{
	public class TFightSpell: TFightSpellBase {
		private int _remainingStrikes;
		private int _stepsToNextApply;
		/// <summary>
		/// True until the first BeforeStepActions, which recomputes it on every step.
		/// </summary>
		private bool _needApplyNow = true;
		
		protected TFightActors _fightActors;
		
		[Inject]
		private FightContext _fightContext;
		
		private TFightDamagesFactory _damageFactory;
		
		protected TFightContext FFightInfo;
		
		private FightBuffsInfo _buffs;
		
		public TFightSpell(TFightActors fightActors, FightActionRecord fightSpellInfo, TFightContext AFightInfo):
			base(fightSpellInfo)
		{
			_fightActors = fightActors;
			_remainingStrikes = SpellAction.numberOfApplications;
			FFightInfo = AFightInfo;
		}

		public override void BeforeStepActions() {
			// Example with 3 applications 2 steps apart: the counter starts at 0, so steps 1, 3
			// and 5 apply, and step 5 sets FNeedRemove.
			_needApplyNow = _stepsToNextApply == 0;
			if (_needApplyNow) {
				_stepsToNextApply = SpellAction.stepsBetweenApplications;
				_remainingStrikes -= 1;
				FNeedRemove = _remainingStrikes == 0;
			}
			_stepsToNextApply -= 1;
		}

		public override void ActionsPerStep() {
			//по макешу по заклинаниям шагов нету
		}
		
		public override void OnDamageEnded()
		{
		}
		
		protected bool NeedApplyNow { get { return _needApplyNow; } }
		
		public override int Hash() {
			return base.Hash() + 
				_remainingStrikes +
				_stepsToNextApply +
				System.Convert.ToInt32(_needApplyNow);
		}

		protected TFightDamagesFactory DamageFactory {
			get {
				// Resolved from the injected fight context on first use and reused after that.
				return _damageFactory ?? (_damageFactory = _fightContext.Instance<TFightDamagesFactory>());
			}
		}
		
		public override void Dispose () {
			base.Dispose ();
			_fightActors = null;
			_fightContext = null;
			_damageFactory = null;
		}

        protected override FightBuffsInfo GetBuffs()
        {
			// Built once from the defender's buffs for this spell's march id, then cached.
			return _buffs ?? (_buffs = new FightBuffsInfo(FFightInfo.Defender.GetBuffs(FFightSpellInfo.marchId)));
        }

		protected override Pirates.Types.GameObjectType GetGOType()
		{
			return Pirates.Types.GameObjectType.Spell;
		}
	}
}
