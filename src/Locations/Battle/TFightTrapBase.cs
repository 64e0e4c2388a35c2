/*
 * Base for trap actors built from a building record. A trap starts invisible and keeps its record,
 * level data and placement point, and changes to its invisibility reach the mediator once the view
 * exists. It has one hit point and ignores incoming damage. It stays alive until OnDamageEnded
 * marks it for removal, and it belongs to the defender.
 */
using System;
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
	public abstract class TFightTrapBase: TFightActor
	{
		[Inject]
		private FightBuildingMediatorFactory _mediatorFactory;
		
		[Inject]
		private FightContext _fightContext;
		private TFightDamagesFactory _damagesFactory;
		
		protected BFInf FInfo;
		protected BFInfLvl FInfoLevel;
		
		protected FightBuildingInfo FBaseBuilding;
		
		protected Point FGeodataPoint;
		
		protected bool FIsInvisible;
		
		protected TFightContext FFightInfo;
		
		protected TFightTrapBase(FightBuildingInfo baseBuilding, TFightContext fightInfo):
			base(TActorType.atTrap, baseBuilding.Id, baseBuilding.Level, baseBuilding.InfoLevel.damageTypeId, baseBuilding.CenterCoords, baseBuilding.Coords)
		{
			FFightInfo = fightInfo;
			FInfo = baseBuilding.Info;
			FInfoLevel = baseBuilding.InfoLevel;
			FBaseBuilding = baseBuilding;
			FGeodataPoint = FBaseBuilding.Coords;
			FIsInvisible = true;
		}
		
		protected override double GetDamage()
		{
			throw new System.NotImplementedException();
		}
		
		protected override double GetHp() {
			return 1;
		}
		
		protected override double GetDefense() {
			return 0;
		}
		
		protected override int GetAliveCount() {
			// Drops to 0 once OnDamageEnded sets FNeedRemove.
			return FNeedRemove ? 0 : 1;
		}
		
		protected override int GetMarchId() {
			return -1;
		}
		
		protected override int GetDestroyExp () {
			return 0;
		}

		protected override int GetOwnerId() {
			return FFightInfo.DefenderId;
		}

		internal virtual void InitializeView(int objectId) {
			Mediator = _mediatorFactory.Instantiate<FightTrapMediator>(this, objectId, FBaseBuilding);
			// Copies the invisibility set in the constructor, since the mediator did not exist at
			// that point.
			Mediator.Invisible = IsInvisible;
		}
		
		protected TFightDamagesFactory DamagesFactory {
			get {
				// Resolved from the injected fight context on first use and reused after that.
				return _damagesFactory ?? (_damagesFactory = _fightContext.Instance<TFightDamagesFactory>());
			}
		}

		protected FightBuildingMediatorFactory MediatorFactory {
			get {
				return _mediatorFactory;
			}
		}
		
		public bool IsInvisible {
			get {
				return FIsInvisible;
			}
			// Mirrored onto the mediator when one exists, so the reveal in StartDamage shows in
			// the view.
			protected set {
				FIsInvisible = value;
				if (Mediator != null) {
					Mediator.Invisible = value;
				}
			}
		}

		public override int OnDamage(double damage) {
			return 0; //пока урон неважен
		}
		
		public override void OnDamageEnded()
		{
			FNeedRemove = true;
		}
		
		public override void OnRemove() {
			// Requires InitializeView to have run, since it calls Die on the mediator.
			Mediator.Die();
		}

		public override int Hash() {
			// The hash covers the placement point and the invisibility flag.
			return base.Hash() + 
				FGeodataPoint.Hash +
				System.Convert.ToInt32(FIsInvisible);
		}
		
		public override void Dispose () {
			base.Dispose ();
			if (Mediator != null) {
				Mediator.Dispose();
				Mediator = null;
			}
			_mediatorFactory = null;
			_fightContext = null;
			_damagesFactory = null;
			FInfo = null;
			FInfoLevel = null;
			FBaseBuilding = null;
		}
	}
}
