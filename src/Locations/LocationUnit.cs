/*
 * Represents a unit on a location whose stats and view come from a unit record chosen by id.
 * Initialize attaches the health, move and animation components and subscribes to view updates.
 * SetContent then stores the ids and level, looks up the record, derives movement type, speed and
 * full health from it, and loads the level's prefab as the view. When the view changes,
 * ViewUpdated parents it under the unit and hands its animation mediator to the animation
 * component.
 */
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using Injection;
using Pirates;
using Pirates.Types;
using Pirates.Records;
using Locations.Components;
using UnityEngine;

namespace Locations {
	public class LocationUnit : LocationObject
	{
        [Inject]
        private UnitRecordMap _unitRecordMap;
        [Inject]
        private LocationBuildingUIManager _locationBuildingUIManager;

		public LocationUnit() {}

		public UnitActorType ActorType { get; set; }

		public virtual void SetContent( int id, int unitId, int level )
		{
			Id = id;
			Level = level;
			// Runs after Level is set, because ChangeUnitId reads the level record for speed and
			// hit points; the Level setter has already called UpdateContent, but with no record or
			// with the previous one, so UpdateContent runs again here.
			ChangeUnitId(unitId);
			
			UpdateContent();
			UpdateDisplay();
		}
		
		/// <summary>
		/// Only stores the id; no record is loaded, so UnitInfo keeps its current value.
		/// </summary>
		public virtual void SetContent( int objectId )
		{
			Id = objectId;
		}

        private AnimationMediator _animator;
        public AnimationMediator UnitAnimator { get {return _animator; } }

        public MoveComponent Mover { get; private set; }

        public UnitAnimationComponent AnimationComponent { get; private set; }

		public override int Level
		{ 
			get { return _level; }
			set 
			{
				_level = value;
					// Setting Level reloads speed and the prefab when a record is loaded, but does
					// not reset health.
					UpdateContent();
			} 
		}
		
		private UnitMovementType _movementType;
		public virtual UnitMovementType MovementType { get { return _movementType; } }

        private int _unitId;
        public int UnitId { get { return _unitId; } }

        private UnitRecord _unitInfo;
        public UnitRecord UnitInfo { get { return _unitInfo; } }

	    public UnitLevelRecord UnitLevelInfo { 	
			get { 
					// Null until ChangeUnitId loads a record, and again after Dispose.
					if (_unitInfo == null) {
							return null;
					}
					
					return _unitInfo.GetLevelInfo(_level); 
			}
		}

        public float Speed { get; protected set; }
        public float DefaultSpeed { get; protected set; }

		public override void Dispose()
		{
			// Returns early when already disposed, so repeated calls do nothing.
			if (Disposed) return;

			base.Dispose();

			_unitInfo = null;
			// -1 marks that no unit is set.
			_unitId = -1;
		}

		protected override void Initialize()
		{
			Health = this.GetOrAddComponent<HealthComponent>();
			Mover = this.GetOrAddComponent<MoveComponent>();
            AddUnitAnimationComponent(this);

            if (LocationObjecView != null)
            {
           		LocationObjecView.gameObject.SetActive(true);
		    }

			// From here on, each VIEW_UPDATED notification runs ViewUpdated.
			VIEW_UPDATED += ViewUpdated;
		}


        private void ViewUpdated(LocationObject locationObject)
        {
            if (_view)
            {
                Transform viewTransform = _view.transform;
                viewTransform.parent = transform;
                // The local rotation is zeroed, so the view takes on the unit's orientation.
                viewTransform.localRotation = Quaternion.identity;

                _animator = _view.gameObject.GetComponentInChildren<AnimationMediator>();

                UnitAnimationComponent unitAnimationComponent = gameObject.GetComponent<UnitAnimationComponent>();
                // Unity's boolean test on a component is false when the component is missing or
                // destroyed.
                if(unitAnimationComponent)
                    unitAnimationComponent.Animator = _animator;
            }
        }

		private void UpdateContent()
		{
			if (_unitInfo != null)
			{
				Speed = UnitLevelInfo.speed;
				DefaultSpeed = _unitInfo.defaultMoveSpeed;

				LoadView(UnitLevelInfo.prefab, true);
				DispatchChangeEvent();
			}


		}

		private void ChangeUnitId( int unitId )
        {
            _unitId = unitId;            
            // Mover and Health must already exist, so Initialize has to run before this; GetById
            // must return a record, because its fields are read immediately.
            _unitInfo = _unitRecordMap.GetById(unitId);

            _movementType = ParentType.GetEnum<UnitMovementType>(_unitInfo.moveType);

			// Only ground units may jump.
			Mover.IsCanJump = (UnitMovementType)(_movementType) == UnitMovementType.GROUND;

			Speed = UnitLevelInfo.speed;
			DefaultSpeed = _unitInfo.defaultMoveSpeed;

			int hitPoints = _unitInfo.GetLevelInfo(Level).hitpoints;
			// Health starts full, with current equal to total for the current level.
			Health.Set(new Health(){Current = hitPoints, Total = hitPoints});
        }

        public void SetActive(bool flag)
        {
            if (_view == null)
            {
                return;
            }

            if (_view.Model != null)
            {
                // The view object is hidden when flag is true and shown when it is false; nothing
                // happens without a view, or when the view's Model is null.
                _view.gameObject.SetActive(!flag);
            }


        }

		private void UpdateDisplay()
		{
		}	

        private void AddUnitAnimationComponent(LocationUnit locationUnit)
        {
            
            // Unity's boolean test is false for a destroyed object, so no component is added in
            // that case.
            if (!locationUnit)
                return;

            AnimationComponent = this.GetOrAddComponent<UnitAnimationComponent>();
        }


	}
}
