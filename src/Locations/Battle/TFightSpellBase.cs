/*
 * Common base for spell actors. The constructor resolves the spell's action record from design
 * data, going through spell id, level and action id, and takes the damage id from that record.
 * Spells have no hit points, defense or alive count, and they ignore incoming damage.
 * InitializeView creates the mediator and passes it range and position; it must run before
 * OnRemove, which calls Die on that mediator.
 */
using Injection;
using Locations.Battle;
using Pirates.Records;
using Locations.Battle.Mediator;
using System;
using PSpell = Pirates.Records.SpellRecord;
using PSpellLevel = Pirates.Records.SpellLevelRecord;
using SSpellAction = Records.Initialization.SpellActionRecord;

namespace Locations.Battle
{
	public abstract class TFightSpellBase: TFightActor {
		[Inject]
		private FightSpellMediatorFactory _mediatorFactory;
		
		[Inject]
		private Pirates.Records.DesignData _designData;

		protected FightActionRecord FFightSpellInfo;

		protected SSpellAction SpellAction;
		
		public TFightSpellBase(FightActionRecord fightSpellInfo):
			base(TActorType.atSpell, fightSpellInfo.id, fightSpellInfo.level, -1, fightSpellInfo.coords, fightSpellInfo.coords)
		{
			FFightSpellInfo = fightSpellInfo;
			
			PSpell spell = _designData.SpellRecordMap.GetById(FActorId);
			PSpellLevel spellLevel = spell.GetLevel(FActorLevel);
			int spellActionId = spellLevel.spellActionId;
			SpellAction = _designData.FightsDataRecordMap.GetActionById(spellActionId);
			
			FDamageId = SpellAction.damageId;
		}

		//временно
		protected override double GetDamage()
		{
			throw new NotImplementedException();
		}
	
		protected override double GetHp() {
			return 0;
		}
	
		protected override double GetDefense() {
			return 0;
		}
	
		protected override int GetAliveCount() {
			return 0;
		}

		protected override int GetOwnerId() {
			return FFightSpellInfo.owner;
		}

		protected override int GetMarchId() {
			throw new NotImplementedException();
		}
		
		protected override int GetDestroyExp() {
			return 0;
		}
		
		internal virtual void InitializeView(int objectId) {
			Mediator = _mediatorFactory.Instantiate<FightSpellMediator>(this, objectId);
			// Range and position are divided by 8 for the mediator, so an action range of 40
			// becomes 5.0.
			SpellMediator.Range = SpellAction.range / 8f;
			Mediator.PositionF = Coords / 8f;
		}
		
		protected FightSpellMediator SpellMediator {
			get {return (FightSpellMediator)Mediator;}
		}

		protected FightSpellMediatorFactory MediatorFactory {
			get {
				return _mediatorFactory;
			}
		}

		public override void ApplyImmediateBoosts()
		{
		}
		public override void AddDamage()
		{
		}
		public override void ApplyStepBoosts()
		{
		}
		public override void ActionsPerStep()
		{
		}
		/// <summary>
		/// Incoming damage is ignored and reported as 0.
		/// </summary>
		public override int OnDamage(double damage)
		{
			return 0;
		}
		public override void OnRemove() {
			Mediator.Die();
		}

		public TSpellActionType ActionType {
			get {return (TSpellActionType)SpellAction.actionType;}
		}
		
		public override void Dispose ()
		{
			base.Dispose ();
			// The null check lets Dispose run even if InitializeView never did.
			if (Mediator != null) {
				Mediator.Dispose();
				Mediator = null;
			}
			FFightSpellInfo = null;
			SpellAction = null;
			_mediatorFactory = null;
		}
	}
}
