/*
 * Binds one fight unit actor to its map view and keeps the view in step with the simulation.
 * SetContent must run first: it creates the LocationUnit, adds fight, animation and movement
 * components and, for attacking units, plays the landing effect and sound. The fight then drives
 * movement, attacks, health, target markers, hero highlighting and timed spell-effect looks, kept
 * current through SelectedChange and FightStep subscriptions. Dispose removes the view and
 * unsubscribes from both events.
 */
using System.Collections.Generic;
using UnityEngine;
using Injection;
using Pirates.Records;
using Pirates.Managers;
using Locations;
using Locations.Battle;
using Locations.Battle.Stats;
using Locations.Components;
using Locations.Logics;
using Locations.Managers;
using Locations.PathSearchers;
using Pirates.Types;

namespace Locations.Battle.Mediator 
{
	public class FightUnitMediator : FightMediator
	{
		// ==============================================
		[Inject]
		private TFight _fight;
		
		[Inject]
		private TFightActors _actors;
		
		[Inject]
		private LocationUnitManager _locationUnitManager;
		
		[Inject]
		private LocationBuildingManager _locationBuildingManager;
		
		[Inject]
		private LocationBattleUnitAimTargetLogic _aimTargetLogic;
		
		[Inject]
		private LocationBattleUnitLandingEffectLogic _landingEffectLogic;
		
		[Inject]
		private LocationBattleLogic _battleLogic;
		
		[Inject]
		private LocationFightLogic _fightLogic;
		
		[Inject]
		protected AudioManager _audioManager;
		
		/// <summary>
		/// Null before SetContent and after Dispose, which is why most view work is guarded by a
		/// check on it.
		/// </summary>
		protected LocationUnit _view;
		protected BattleMoveComponent _move;
		protected MoveComponent _mover;
		protected UnitAnimationComponent _animation;
		protected TFightUnitBase _actor;
		protected bool _isHero;
		/// <summary>
		/// Lets SetPath rotate the unit toward its path only on the first call.
		/// </summary>
		protected bool _isPathInited;
		private TFightActor _target;
		
		/// <summary>
		/// Holds, for each TStatsModifier indexed by its int value, the last fight step at which
		/// its look is still shown; created lazily.
		/// </summary>
		private int[] _endStepModifier;
		/// <summary>
		/// True while CheckShowSelection is subscribed to SelectedChange, so the handler is never
		/// added or removed twice.
		/// </summary>
		private bool _selectionChangeListener;
		
		// ==============================================
		
		public FightUnitMediator()
			: base()
		{
			
		}
				
		// ==============================================
		
		public virtual void SetContent(int objectId, TFightUnitBase actor)
		{
			_actor = actor;
			
			// Only atAttackUnit gives an Attacker view; any other actor type is created as
			// Defenser.
			UnitActorType actorType = actor.ActorType == TActorType.atAttackUnit ? UnitActorType.Attacker : UnitActorType.Defenser;
			
			LocationObject = _view = _locationUnitManager.Add(objectId, actor.ActorId, actor.ActorLevel, actor.PositionF, actorType);
			
			var fightComponent = _view.AddComponent<FightObjectComponent>();
			fightComponent.Actor = actor;
			
			_animation = _view.GetOrAddComponent<UnitAnimationComponent>();
			_move = _view.AddComponent<BattleMoveComponent>();
			_mover = _view.Mover;
			// Must follow creation of the view, since IsHero reads the view's unit info.
			_isHero = this.IsHero;
			
			this.SetHealth(actor.CurrHp, actor.MaxHp, actor.Cnt, actor.MaxCnt);
			
			if (actor.FightActorType == TFightUnitActorType.Attack)
			{
				// LANDING
				_landingEffectLogic.ShowLanding(_view);
				
				// The clip name carries the unit id: unit id 12 plays sound_unit_landing_12.
				_audioManager.Play("sound_unit_landing_" + _view.UnitId, AudioClipChannel.Sound, 1f, false);
				
				this.CheckShowSelection();
			}
		}
		
		// ==============================================

		public int FightObjectId
		{
			get { return _actor.FightObjectId; }
		}

		public float HitpointsPercent
		{
			// Hp is cast to float before dividing: 30 of 120 gives 0.25; a MaxHp of 0 gives NaN or
			// infinity.
			get { return (float)_actor.CurrHp / _actor.MaxHp; }
		}
		
		public int Hitpoints
		{
			get { return _actor.CurrHp; }
		}
		
		public int TotalHitpoints
		{
			get { return _actor.MaxHp; }
		}
		
		public TFightActor Target
		{
			get { return _target; }
		}
		
		public override Point Position
		{
			get 
			{
				return _view ? _view.Position : base.Position;
			}
			set 
			{
				if (_view)
				{
					_view.Position = value;
				}
			}
		}
		
		public override PointF PositionF
		{
			get 
			{
				return _view ? _view.PositionF : base.PositionF;
			}
			set 
			{
				if (_view)
				{
					_view.PositionF = value;
				}
			}
		}
		
		private bool IsEnemy
		{
			get
			{
				// Without battle logic or an actor nothing counts as an enemy. Observers treat
				// attacking units as enemies; otherwise the units of the side opposite the local
				// player are enemies.
				if (_battleLogic == null)
				{
					return false;
				}
				
				if (_actor == null)
				{
					return false;
				}
				
				if (_battleLogic.IsObserver)
				{
					return _actor.FightActorType == TFightUnitActorType.Attack;
				}
				
				return (_actor.FightActorType == TFightUnitActorType.Defense && _battleLogic.IsAttacker)
					|| (_actor.FightActorType == TFightUnitActorType.Attack && _battleLogic.IsDefender);
			}
		}
		
		private bool IsHero
		{
			get 
			{
				var type = UnitType.utNone;
				
				if (_view != null && _view.UnitInfo != null)
				{
					type = _view.UnitInfo.type;
				}
				
				return type == UnitType.utAirHero || type == UnitType.utGroundHero;
			}
		}
		
		// ==============================================
		
		public override void Dispose()
		{
			if (!this.Disposed)
			{
				_target = null;
				
				if (_view && _locationUnitManager)
				{
					if (_view.LocationObjecView && _view.LocationObjecView.SpellEffectComponent)
					{
						_view.LocationObjecView.SpellEffectComponent.SetNormalView();
					}
					
					_locationUnitManager.Remove(_view.Id);
					_view = null;
				}
								
				// Both subscriptions are dropped before base.Dispose; removing a handler that was
				// never added has no effect.
				this.RemoveSelectionChangeListener();
				
				_fightLogic.FightStep -= this.OnStepHandler;

				base.Dispose();
				
				_fight = null;
				_actors = null;
				_locationUnitManager = null;
				_locationBuildingManager = null;
				_aimTargetLogic = null;
				_landingEffectLogic = null;
				_battleLogic = null;
				_fightLogic = null;
				_view = null;
				_move = null;
				_mover = null;
				_animation = null;
				_actor = null;
				_target = null;
				_endStepModifier = null;
			}
		}
		
		public override void Die()
		{
			this.SetHealth(0, _actor.MaxHp, 0, _actor.MaxCnt);
			
			if (_isHero)
			{
				_aimTargetLogic.HideHeroTarget(this.LocationObject);
			}

			if (_view)
			{
				// Die gets false while the fight is rewinding and true otherwise.
				_animation.Die(!_fight.IsRewind);
			}
		}
		
		public override void Attack(TFightActor actor, int timeToGenerateDamage = 0, int timeToNextAttack = 0)
		{
			if (_view)
			{
				// Times arrive in milliseconds and are passed on in seconds: 500 becomes 0.5.
				_animation.Attack(actor.Mediator.LocationObject, timeToGenerateDamage / 1000f, timeToNextAttack / 1000f, 0f);
			}
		}

		public void SetPath(List<PointF> stepPath, List<Point> fullPath, bool isFinal)
		{
			// TotalTime 0.25 matches the 250 ms per step that FightUnitShooterMediator uses for
			// delay steps.
			_move.TotalTime = 0.25f;
			_move.FullPath = fullPath;
			_move.Path = stepPath;
			_move.IsFinalPath = isFinal;
			
			// While rewinding, the mover is set to the last point before MoveUpdate runs.
			if (_fight.IsRewind)
			{
				_move.SetToLastPoint();
			}
			
			if (!_isPathInited)
			{
				_move.RotateToPath();
				_isPathInited = true;
			}
			
			_move.MoveUpdate();
		}
		
		public void StopMove(float x, float y)
		{
			_move.MoveStop();
			
			var p = PointF.Pop(x, y);
			
			// Incoming coordinates are divided by 8: 40 and 16 become 5 and 2.
			p.x /= 8;
			p.y /= 8;
			
			this.PositionF = p;
			
			PointF.Push(p);
		}
		
		public override void StopAttack()
		{
			_target = null;
			
			if (_view && _animation)
			{
				_animation.StopAttack();
			}
		}

		public override void SetHealth(int current, int total, int count = 0, int maxCount = 0)
		{
			if (_view)
			{
				_view.Health.Set(new Health() { Current = current, Total = total, Count = count, TotalCount = maxCount });
			}
		}
		
		public override void SetTarget(TTargetInfo targetInfo,bool isFirstTarget)
		{
			// Non-heroes react only to their first target; heroes follow every target change.
			if (isFirstTarget || _isHero)
			{ 
				TFightActor target = null;
	        	
				// Only defense units, buildings and walls are looked up; any other type leaves the
				// target null, which hides a hero's marker.
				switch(targetInfo.TargetType)
				{
					case TActorType.atDefenseUnit:
		            	target = _actors.AllDefenseUnits[targetInfo.TargetId];
	                	break;
	            	case TActorType.atBuilding:
	               		target = _actors.AllBuildings[targetInfo.TargetId];
	                	break;
		            case TActorType.atWall:
		               	target = _actors.Walls[targetInfo.TargetId];
	                	break;
	        	}
				
				_target = target;
				
				if (target != null && target.Mediator != null && target.Mediator.LocationObject != null)
				{
					if (_isHero)
					{
						// Heroes mark only buildings and walls; a defense-unit target hides their
						// marker.
						if (target.ActorType == TActorType.atDefenseUnit)
						{
							_aimTargetLogic.HideHeroTarget(_view);
						}
						else
						{
							_aimTargetLogic.ShowHeroTarget(_view, target.Mediator.LocationObject);
						}
					}
					else
					{
                		_aimTargetLogic.ShowTarget(this.LocationObject, target.Mediator.LocationObject);
					}
				}
				else if (_isHero)
				{
					_aimTargetLogic.HideHeroTarget(_view);
				}
            }
		}
		
		// ==============================================
        
		public void ShowSelection(bool active)
		{
			if (_view == null)
			{
				return;
			}
			
			// If the object's view is not built yet the request is deferred: OnViewUpdated later
			// re-runs CheckShowSelection instead of replaying the requested state.
			if (_view.LocationObjecView != null)
			{
				_view.VIEW_UPDATED -= this.OnViewUpdated;
				_view.LocationObjecView.ShowSelection(active);
			}
			else
			{
				_view.VIEW_UPDATED += this.OnViewUpdated;
			}
		}
		
		private void OnViewUpdated(LocationObject obj)
		{
			if (_view.LocationObjecView != null)
			{
				_view.VIEW_UPDATED -= this.OnViewUpdated;
				this.CheckShowSelection();
			}
		}
		
		private void CheckShowSelection()
		{
			// Non-heroes and enemy heroes are never highlighted and stop listening for selection
			// changes.
			if (!this.IsHero || this.IsEnemy)
			{
				this.ShowSelection(false);
				this.RemoveSelectionChangeListener();
				return;
			}
			
			// Highlighted only while the selected object has this actor's id and the fight has not
			// ended.
			var selected = _battleLogic != null && _battleLogic.Selected != null && _battleLogic.Selected.Id == _actor.ActorId && _battleLogic.State != FightState.Ended;
			
			this.ShowSelection(selected);
			this.AddSelectionChangeListener();
		}
		
		private void AddSelectionChangeListener()
		{
			if (_battleLogic != null && !_selectionChangeListener)
			{
				_battleLogic.SelectedChange += this.CheckShowSelection;
				_selectionChangeListener = true;
			}
		}
		
		private void RemoveSelectionChangeListener()
		{
			if (_battleLogic != null && _selectionChangeListener)
			{
				_battleLogic.SelectedChange -= this.CheckShowSelection;
				_selectionChangeListener = false;
			}
		}

		// ==============================================
		
		public void ApplyStatsModifier(TStatsModifier type)
		{
			// The look lasts through the next step: at step 10 the end step is 11, so steps 10 and
			// 11 show it and step 12 does not.
			this.SetModifierEndStep(type, _fight.Step + 1);
			this.UpdateModifier(_fight.Step);
			
			_fightLogic.FightStep += this.OnStepHandler;
		}
		
		private void SetModifierEndStep(TStatsModifier type, int steps)
		{
			if (_endStepModifier == null)
			{
				// Seven slots, all 0; an unset slot counts as active only at step 0 or earlier.
				_endStepModifier = new int[7];
			}
			
			_endStepModifier[(int)type] = steps;
		}
		
		private int GetModifierEndStep(TStatsModifier type)
		{
			if (_endStepModifier == null)
			{
				_endStepModifier = new int[7];
			}
			
			return _endStepModifier[(int)type];
		}
		
		private void OnStepHandler(int step)
		{
			this.UpdateModifier(step);
		}
		
		private void UpdateModifier(int step)
		{
			// Nothing changes until an end-step array exists and the view's spell-effect component
			// is available.
			if (_endStepModifier != null && 
				_view != null && 
				_view.LocationObjecView != null && 
				_view.LocationObjecView.SpellEffectComponent != null)
			{
				// Becomes true for the rage and slow looks alike, so it records whether any
				// special look was set.
				var frozen = false;
				
				for (var i = 0; i < _endStepModifier.Length; i++)
				{
					var endStep = _endStepModifier[i];
					
					// Active slots set their looks in index order; other modifier types have no
					// look here.
					if (endStep >= step)
					{
						switch ((TStatsModifier)i)
						{
							case TStatsModifier.smRageAttack:
							case TStatsModifier.smRageSpeed:
								_view.LocationObjecView.SpellEffectComponent.SetAggresionView();
								frozen = true;
								
								break;
							
							case TStatsModifier.smSlow:
								_view.LocationObjecView.SpellEffectComponent.SetFrozenView();
								frozen = true;
								
								break;
						}
					}
				}
								
				if (!frozen)
				{
					_view.LocationObjecView.SpellEffectComponent.SetNormalView();
				}
			}
		}
	}
}
