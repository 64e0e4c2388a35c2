/*
 * Holds the shared state of one pending damage: its record, its amount, the step it starts on and
 * the step it lands on, which comes from the record's delay. Subclasses supply the actor and
 * Apply. InitializeView creates the view mediator, and it must run before StartStep is set,
 * because setting StartStep starts that mediator. Dispose releases the mediator and the references
 * only once, so DamageInfo is null afterwards.
 */
using System;
using Injection;
using Locations.Battle.Mediator;

namespace Locations.Battle
{
	public abstract class TFightDamageBase : IDisposable
	{
		/// <summary>
		/// Filled by injection. InitializeView reads it through MediatorFactory, so injection has
		/// to happen before the view is created.
		/// </summary>
		[Inject] FightDamageMediatorFactory _damageMediatorFactory;
		bool _disposed;

		protected int FStartStep = -1;
		protected int FDamageStep = -1;
		protected double FDamage;

		protected abstract TActorType GetActorType();
		protected abstract int GetActorId();
		public abstract void Apply();

		protected TFightDamageBase(Records.Initialization.DamageRecord damageRecord, double damage)
		{
			FDamage = damage;
			DamageId = damageRecord.id;
			
			FDamageInfo = damageRecord;
		}

		public TActorType ActorType
		{
			get { return GetActorType(); }
		}

		public int ActorId
		{
			get { return GetActorId(); }
		}

		public TDamageType DamageType
		{
			get { return GetDamageType(); }
		}

		public int StartStep
		{
			get { return FStartStep; }
			set { SetStartStep(value); }
		}

		public int DamageStep
		{
			get { return FDamageStep; }
		}

		public FightDamageMediator Mediator { get; protected set; }

		public int DamageId { get; protected set; }

		protected Records.Initialization.DamageRecord FDamageInfo;

		public Records.Initialization.DamageRecord DamageInfo
		{
			get { return FDamageInfo; }
		}

		protected FightDamageMediatorFactory MediatorFactory
		{
			get { return _damageMediatorFactory; }
		}

		protected TDamageType GetDamageType()
		{
			return FDamageInfo.type;
		}

		protected void SetStartStep(int step)
		{
			FStartStep = step;
			// The landing step is the start step plus the record's delay; for example, start 5
			// with delaySteps 3 lands on step 8.
			FDamageStep = FStartStep + FDamageInfo.delaySteps;
			Mediator.Start(FStartStep, FDamageStep);
		}

		public virtual void Dispose()
		{
			if (_disposed)
				return;
			_disposed = true;
			if (Mediator != null)
			{
				Mediator.Dispose();
				Mediator = null;
			}
			if (_damageMediatorFactory != null)
			{
				_damageMediatorFactory = null;
			}
			FDamageInfo = null;
		}

		public virtual void InitializeView()
		{
			Mediator = MediatorFactory.Instantiate<FightDefaultDamageMediator>(this);
		}
		
		public virtual void OnRemove()
		{
			if (Mediator != null) 
			{
				Mediator.OnRemove();	
			}
		}
	}
}
