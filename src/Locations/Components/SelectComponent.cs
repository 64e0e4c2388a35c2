/*
 * Drives how one building looks while it is selected or dragged. Drag, wall-turn and selection
 * events from the managers are narrowed to this building and turned into a render layer change
 * through SetBuildingLayer: layer 10 while it is dragged or part of a turned wall row, layer 0
 * when dragging stops or another building begins selection. Play and Stop switch the building's
 * selection UI, select animation and select shader on and off, and HandleVIEW_UPDATED puts the
 * shader back when the view is rebuilt while selected. Initialize subscribes to every source and
 * calls Stop so the building starts unselected.
 */
using Common.Utilities;
using Locations.Managers;
using Locations.Logics;
using Pirates;
using Pirates.Managers;
using Pirates.Types;
using UnityEngine;
using Injection;
using Animations;

namespace Locations.Components
{
    public class SelectComponent : LocationBuildingComponent
    {              
        [Inject]
        private LocationDragManager dragManager;
        [Inject]
        private LocationWallManager _locationWallManager;
        [Inject]
        private LocationSelectManager _locationSelectManager;        
        [Inject]
        private LocationEffectLogic _effectLogic;
        [Inject]
        private GameStateManager _stateManager;
        [Inject]        
        private LocationObstacleLogic _locationObstacleLogic;

        /// <summary>
        /// Height step per frame for the grow and fall movement once the drag tweens have
        /// completed.
        /// </summary>
        float growAnimationSpeed = 0.05f;
        /// <summary>
        /// Phase fed to Mathf.Sin for the pulsing scale in SelectAnimationHandler; it grows by 2.5
        /// per second.
        /// </summary>
        float value = 0;
        bool isPlay = false;
		bool isPlayAnim = false;
		bool isPlayDownAnim = false;
		Tween _tween;
		Tween tweenStartDrag;
		Tween tweenEndDrag;

		Transform _cache;
		float Scale = 0;
		float Y = 0;
		LocationBuilding locationBuilding = null;
		float startHeight = 0;
		int currentLayer = 0;
		Vector3 originScale = new Vector3();
		string buildingUIPrefab = "BuildingUI";
		float _animationSpeedFactor = 1.2f;
		/// <summary>
		/// Set by Play when the select shader is applied and cleared by Stop; HandleVIEW_UPDATED
		/// uses it to decide whether a rebuilt view needs the shader again.
		/// </summary>
		bool _isSelected = false;

		/// <summary>
		/// Looks up the model transform lazily and caches it once found, so it stays null until the
		/// view and its model exist, and later calls return the cached transform.
		/// </summary>
		Transform ViewTransform
		{

			get 
			{
				if (_cache == null && LocationObject != null
				    && LocationObject.LocationObjecView != null 
				    && LocationObject.LocationObjecView.Model != null)
				{
					_cache = LocationObject.LocationObjecView.Model.transform;
				}

				return _cache;
			}
		}

        protected override void Initialize()
        {
			
			locationBuilding = LocationBuilding;

            if (dragManager != null)
            {
                dragManager.START_DRAG += DragManagerOnStartDrag;
                // START_DRAG and DRAG share one handler, so the drag layer is reapplied on every
                // drag update.
                dragManager.DRAG += DragManagerOnStartDrag;
                dragManager.STOP_DRAG += DragManagerOnStopDrag;
            }

            if (_locationWallManager != null)
            {
                _locationWallManager.TURN_WALL_ROW += HandleTURN_WALL_ROW;

            }

            if (_locationSelectManager)
            {
                _locationSelectManager.BEGAN_SELECT += HandleBEGAN_SELECT;
                _locationSelectManager.UNSELECT += HandleUNSELECT;                
            }

            if(locationBuilding)
            {
                locationBuilding.VIEW_UPDATED += HandleVIEW_UPDATED;
            }

			// Starts from the unselected state so UI, animation and view match a freshly
			// initialized building.
			Stop ();


        }

        public override void Dispose()
        {
            if (dragManager != null)
            {
                dragManager.START_DRAG -= DragManagerOnStartDrag;
                dragManager.DRAG -= DragManagerOnStartDrag;
                dragManager.STOP_DRAG -= DragManagerOnStopDrag;
            }

            if(_locationWallManager != null)
            {
                _locationWallManager.TURN_WALL_ROW -= HandleTURN_WALL_ROW;
            }
                        
            if (_locationSelectManager != null)
            {
                _locationSelectManager.BEGAN_SELECT -= HandleBEGAN_SELECT;
                _locationSelectManager.UNSELECT -= HandleUNSELECT;                
            }
            
            if (locationBuilding)
            {
                locationBuilding.VIEW_UPDATED -= HandleVIEW_UPDATED;
            }
        }
            
        /// <summary>
        /// When a selection begins on any other building, or with no target, this building is
        /// treated as if its drag stopped and returns to layer 0; selecting this building itself
        /// keeps its layer.
        /// </summary>
        private void HandleBEGAN_SELECT(LocationSelectManager.BeganSelectEvent obj)
        {
            if (obj == null)
            {
                return;
            }            

            if(obj.Target != null && obj.Target == locationBuilding)
            {
                return ;                
            }            

            DragBuilding[] dragBuildings = new DragBuilding[]{
                new DragBuilding(){building = locationBuilding},
            };

            DragManagerOnStopDrag(dragBuildings);
        }       

        /// <summary>
        /// Acts only when this building appears in the unselected collection; the first match is
        /// wrapped in a one-element array and passed to the stop-drag handler.
        /// </summary>
        private void HandleUNSELECT(LocationBuilding target, LocationBuilding[] collection, Location location)
        {
            if(collection == null || collection.Length == 0)
            {
                return;
            }

            DragBuilding[] dragBuildings = new DragBuilding[1];

            for (int i = 0; i< collection.Length; i++)
            {
                LocationBuilding item = collection[i];

                if(item == null)
                {
                    continue;
                }

                if(item == LocationBuilding)
                {
                    dragBuildings[0].building = item;

                    DragManagerOnStopDrag(dragBuildings);
                    break;
                }
            }
        }

        /// <summary>
        /// Mirrors HandleUNSELECT for a turned wall row, but moves the matching building to the
        /// drag layer.
        /// </summary>
        private void HandleTURN_WALL_ROW(LocationBuilding[] obj)
        {
            if(obj == null || obj.Length == 0)
            {
                return;
            }

            DragBuilding[] dragBuildings = new DragBuilding[1];

            for (int i = 0; i < obj.Length; i++)
            {
                LocationBuilding item = obj[i];

                if (item == null)
                {
                    continue;
                }

                if (item == LocationBuilding)
                {
                    dragBuildings[0].building = item;

                    DragManagerOnStartDrag(dragBuildings);
                    break;
                }
            }
        }

        #region Drag

        private void DragManagerOnStartDrag(DragBuilding[] dragBuildings)
        {
            // Without a building or a built view model, layer changes are skipped.
            if (locationBuilding == null || ViewTransform == null)
            {
                return;
            }

            // Every entry referring to this building sets the layer, so duplicates just repeat the
            // same call.
            foreach(var item in dragBuildings)
            {
                if(item.building == locationBuilding)
                {
                    SetBuildingLayer(10);
                }
            }
        }

        private void DragManagerOnStopDrag(DragBuilding[] dragBuildings)
        {
            if (locationBuilding == null || ViewTransform == null)
            {
                return;
            }

			foreach (var item in dragBuildings)
			{
				if (item.building == locationBuilding)
				{
					SetBuildingLayer(0);
				}
			}
        }

		#endregion
            	
		#region Animation

			private void PlayGrowAnimation()
			{
				// isPlayAnim and isPlayDownAnim make grow and fall exclusive: starting one clears
				// the other, and starting one that is already running is ignored.
				if(isPlayAnim)
				{
					return;
				}

				isPlayAnim = true;
				isPlayDownAnim = false;
				tweenStartDrag.Reset(this, 0f, "grow");

				tweenStartDrag.RepeatCount = 1;
				tweenStartDrag.Animate("grow", 1f);
			}

			private void StopGrowAnimation()
			{
				if(isPlayDownAnim)
				{
					return;
				}

				isPlayAnim = false;
				isPlayDownAnim = true;

				tweenEndDrag.Reset(this, 0f, "fall");
				tweenEndDrag.RepeatCount = 1;
				tweenEndDrag.Animate("fall", 1f);
			}

			private void SelectAnimationHandler()
			{
				if(isPlay && _tween != null)
				{				
					// The tween-driven Scale is applied first; after the tween completes the scale
					// pulses between originScale.x and 0.1 above it, e.g. originScale.x 1 and
					// value π/2 give 1.1.
					ViewTransform.localScale = new Vector3(Scale, Scale, Scale);

					if(!_tween.IsComplete)
					{
						_tween.AdvanceTime(Time.deltaTime);
					}
					else
					{
						float floatValue = Mathf.Sin (value) * 0.1f;
						floatValue = Mathf.Abs (floatValue);
						floatValue += originScale.x;
						ViewTransform.localScale = new Vector3 (floatValue, floatValue, floatValue);
						value += Time.deltaTime * 2.5f;
					}
				}
			}

        void DragAnimationHandler()
        {
			if(isPlayAnim && ViewTransform != null)
			{
				if(tweenStartDrag != null)
				{	
					if(!tweenStartDrag.IsComplete)
					{
                        tweenStartDrag.AdvanceTime (Time.deltaTime);
					}
					else
					{				
						float floatValue = ViewTransform.position.y;
						floatValue  += growAnimationSpeed;

                        Common.Utilities.Logger.LogError("not implemented");
						return ;
					}
				}
			}
            else if (isPlayDownAnim && tweenEndDrag != null)
			{
				if(!tweenEndDrag.IsComplete)
				{
                    tweenEndDrag.AdvanceTime (Time.deltaTime);
				}
				else
				{				
					float floatValue = ViewTransform.position.y;
					floatValue  -= growAnimationSpeed;
                    Common.Utilities.Logger.LogError("not implemented");
                    return;
				}
			}
        }
			
		#endregion

        /// <summary>
        /// True only when the obstacle logic names this building as the first obstacle to remove; a
        /// missing logic or building gives false.
        /// </summary>
        private bool CanRemoveObstacle
        {
            get
            {
                if(!_locationObstacleLogic)
                {
                    return false;
                }

                if(!LocationBuilding)
                {
                    return false;
                }

                return _locationObstacleLogic.GetFirstToRemove() == LocationBuilding;
            }
        }

		public void Play(bool isShowUI = true)
		{
            // Nothing is selected without a building, and Landscape buildings are never selected
            // here.
            if (!LocationBuilding)
            {
                return;
            }

            if(LocationBuilding.Type == (int)BuildingType.Landscape)
            {
                return;
            }

			// isShowUI lets callers apply the selection look without opening the building's
			// selection UI.
			if (isShowUI && locationBuilding != null 
			    && locationBuilding.UIController != null
			    && LocationBuilding.Type != (int)BuildingType.Landscape)
			{
                locationBuilding.UIController.SelectBuilding ();
			}

			if(LocationBuilding.LocationObjecView)
			{
	            if(LocationBuilding.BuildingAnimationComponent && LocationBuilding.Type != (int)BuildingType.Landscape)
	            {
	                LocationBuilding.BuildingAnimationComponent.Select();
	            }

	            if(_effectLogic)
	            {                
                    if (LocationBuilding.Type == (int)BuildingType.Landscape)
                    {
                        if(_stateManager != null && _stateManager.Current == GameState.PLAYER_BASE && CanRemoveObstacle)
                        {                                  
						    LocationBuilding.LocationObjecView.SetSelectView(_effectLogic.BuildingSelectShader, true);
                        }
                    }
                    else
                    {
						LocationBuilding.LocationObjecView.SetSelectView(_effectLogic.BuildingSelectShader, false);
                    }
	                // Set only when effect logic exists, so without it a rebuilt view is not
	                // re-highlighted.
	                _isSelected = true;
	            }
			}
		}      	        

        public void Stop()
		{
			if (locationBuilding != null 
			    && locationBuilding.UIController != null
			    && LocationBuilding.Type != (int)BuildingType.Landscape)
			{
                locationBuilding.UIController.UnSelectBuilding();
			}

			if(LocationBuilding.LocationObjecView)
			{
	            // UnSelect is sent only when the animation component also has an Animator, while
	            // Play needs only the component.
	            if(LocationBuilding.BuildingAnimationComponent && LocationBuilding.BuildingAnimationComponent.Animator && LocationBuilding.Type != (int)BuildingType.Landscape)
	            {
	                LocationBuilding.BuildingAnimationComponent.UnSelect();
	            }

				LocationBuilding.LocationObjecView.SetUnSelectView();

                _isSelected = false;
			}
		}

        void HandleVIEW_UPDATED(LocationObject obj)
        {
            // The cached building is replaced with the object from the event, so later handlers
            // compare against the rebuilt instance; an object that is not a building leaves the
            // cache null.
            locationBuilding = obj as LocationBuilding;

            if (!locationBuilding)
            {
                return;
            }

            if (locationBuilding.LocationObjecView && _isSelected)
            {
                if (_effectLogic)
                {
                    locationBuilding.LocationObjecView.SetSelectView(_effectLogic.BuildingSelectShader, false);
                }
            }
        }

		void SetBuildingLayer(int layer)
		{
			if (locationBuilding != null)
			{            
				locationBuilding.SetLayer (layer);
			}
		}
    } 
}
