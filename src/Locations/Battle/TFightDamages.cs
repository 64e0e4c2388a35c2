/*
 * Schedules each damage by the step it lands on and applies it when the battle reaches that step.
 * The factory builds a damage from the actor's damage record, injects it and creates its view.
 * AddDamage then stamps the damage with the current step and files it in a queue for its landing
 * step; this needs SetStep to have been called with a non-negative step. ApplyDamages drains only
 * the queue for the current step, and Dispose releases every damage still pending.
 */
using System;
using System.Collections.Generic;
using Injection;
using UnityEngine;
using System.Linq;

namespace Locations.Battle
{
	public class TFightDamages
	{
		int _step;
		/// <summary>
		/// The index is the landing step. Slots for steps that have no damage stay null.
		/// </summary>
		readonly List<TQueueExt<TFightDamageBase>> _damages;

		public TFightDamages()
		{
			_step = -1;
			_damages = new List<TQueueExt<TFightDamageBase>>();
		}

		public void SetStep(int step)
		{
			_step = step;
		}

		public void AddDamage(TFightDamageBase damageBase)
		{
			if (damageBase == null)
				return;
			if (_step < 0)
			{
				throw new Exception("TFightDamages.AddDamage: Invalid step.");
			}

			// Setting StartStep computes DamageStep, so the queue index is known only after this
			// line.
			damageBase.StartStep = _step;
			// The list is padded with nulls up to the landing step; for example, with 3 slots and
			// DamageStep 8, six nulls are added so that index 8 exists.
			while (_damages.Count <= damageBase.DamageStep)
			{
				_damages.Add(null);
			}
			var queue = _damages[damageBase.DamageStep];
			if (queue == null)
			{
				queue = new TQueueExt<TFightDamageBase>();
				_damages[damageBase.DamageStep] = queue;
			}
			queue.Enqueue(damageBase);
		}

		public void ApplyDamages()
		{
			if (_damages.Count <= _step)
				return;
			var queue = _damages[_step];
			if (queue == null)
				return;
			do
			{
				// Each damage takes effect, then tells its mediator it is being removed, then is
				// disposed, in that order.
				var damage = queue.Dequeue();
				damage.Apply();
				damage.OnRemove();
				damage.Dispose();
			} while (queue.Count != 0);
		}

		public void Dispose()
		{
			foreach (var damages in _damages)
			{
				if (damages == null)
					continue;
				foreach (var damage in damages)
				{
					IDisposable disposable = damage;
					if (disposable != null)
						disposable.Dispose();
				}
				damages.Clear();
			}
			_damages.Clear();
		}
	}

	public class TFightDamagesFactory
	{
		[Inject] FightContext _fightContext;
		[Inject] Records.Initialization.FightsDataRecordMap _fightsDataRecordMap;

		public TFightDamage Instantiate(TFightActor AActor, TFightActor ATargetActor, TFightContext fightInfo, TFightActors AFightActors)
		{
			var damageInfo = _fightsDataRecordMap.GetDamageById(AActor.DamageId);
			TFightDamage result;
			switch (damageInfo.type)
			{
				case TDamageType.dtSingleTarget:
					// Particular actor ids choose a different shot class. For actor 32 the record
					// is looked up again, so the result carries record 29 instead of the actor's
					// own record.
					if (AActor.ActorId == 32)
					{
						damageInfo = _fightsDataRecordMap.GetDamageById(29);
						result = new TFightDamageSingleTargetShot(fightInfo, AActor, ATargetActor, damageInfo);
					}
					else
					{
						result = new TFightDamageSingleTarget(fightInfo, AActor, ATargetActor, damageInfo);
					}
					break;
				case TDamageType.dtSingleTargetShot:
					if ((AActor.ActorType == TActorType.atAttackUnit || AActor.ActorType == TActorType.atDefenseUnit) && 
					    AActor.ActorId == 4)
					{
						result = new FightGrenadierShot(fightInfo, AActor, ATargetActor, damageInfo);
					}
					else if ((AActor.ActorType == TActorType.atAttackUnit || AActor.ActorType == TActorType.atDefenseUnit) && 
					    AActor.ActorId == 2)
					{
						result = new FightShooterShot(fightInfo, AActor, ATargetActor, damageInfo);
					}
					else if (AActor.ActorType == TActorType.atBuilding && AActor.ActorId == 18)
					{
						result = new FightCanonShot(fightInfo, AActor, ATargetActor, damageInfo);
					}
					else if (AActor.ActorType == TActorType.atBuilding && 
					    AActor.ActorId == 19 && damageInfo.id == 25)
					{
						result = new FightShooterShot(fightInfo, AActor, ATargetActor, damageInfo);
					}
					else
					{
						result = new TFightDamageSingleTargetShot(fightInfo, AActor, ATargetActor, damageInfo);
					}
					break;
				case TDamageType.dtSplashFixedCoords:
					// FixedCoords aims at where the target stands now, FixedCoordsSelf aims at the
					// attacker's own position, and UnitCoords follows the target until the damage
					// lands. All three choose which units to hit from the target's move type.
					result = new TFightDamageSplashFixedCoords(ATargetActor.Coords, AActor, fightInfo, AFightActors, GetDamagedActorsType(ATargetActor), damageInfo);
					break;
				case TDamageType.dtSplashFixedCoordsSelf:
					result = new TFightDamageSplashFixedCoords(AActor.Coords, AActor, fightInfo, AFightActors, GetDamagedActorsType(ATargetActor), damageInfo);
					break;
				case TDamageType.dtSplashUnitCoords:
					result = new TFightDamageSplashFixedTarget(AActor, ATargetActor, fightInfo, AFightActors, GetDamagedActorsType(ATargetActor), damageInfo);
					break;
				default:
					result = null;
					break;
			}
			// Injection must come before InitializeView, because InitializeView reads the injected
			// mediator factory.
			_fightContext.Inject(result);
			result.InitializeView();
			return result;
		}

		public static TTargetsType GetDamagedActorsType(TFightActor targetActor)
		{
			// With no target, or a target that is not a unit, splash hits ground units. Otherwise
			// it hits units with the target's move type: ground for mtGround, and air for any
			// other move type.
			if (targetActor == null)
			{
				return TTargetsType.ttGround;
			}

			if (!new[] { TActorType.atAttackUnit, TActorType.atDefenseUnit }.Contains(targetActor.ActorType))
			{
				return TTargetsType.ttGround;
			}

			var targetUnit = (TFightUnitBase)targetActor;

			return targetUnit.MoveType == TMoveType.mtGround
				? TTargetsType.ttGround
				: TTargetsType.ttAir;
		}
	}
}
