/*
 * Shows four arrows around a selected building or a selected row of walls and keeps them in place
 * on each logic tick. Initialize collects one Animator per arrow, hides the arrows through
 * CleanEvents and subscribes to drag events, which move the animated arrows to layer 10 during a
 * drag and back to 0 afterwards. A wall row set by Validate takes precedence over a single
 * building in the tick, and Unselect clears both targets and hides the object.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Locations.Managers;
using Injection;
using Pirates;
using UnityEngine;
using Locations.Logics;

namespace Locations.Components
{
	public class SelectArrowComponent : LocationLogic
	{

		[SerializeField]
		private GameObject _leftArrow;
	
		[SerializeField]
		private GameObject _rightArrow;
	
		[SerializeField]
		private GameObject _frontArrow;
	
		[SerializeField]
		private GameObject _backArrow;
	
		[Inject]
		private LocationDragManager _dragManager;

		[Inject]
		private LocationWallManager _wallManager;

		private LocationBuilding _targetBuilding;
		private LocationBuilding[] _targetWall;
		private List<Animator> _animationList;
		private Location _currentLocation;

	    protected override void Initialize()
		{
			_animationList = new List<Animator>();
			AddAnimationComponent(_leftArrow);
			AddAnimationComponent(_rightArrow);
			AddAnimationComponent(_frontArrow);
			AddAnimationComponent(_backArrow);
			CleanEvents();

			_dragManager.START_DRAG += OnStartDrag;
			_dragManager.STOP_DRAG += OnStopDrag;
			LogicTick += Tickhandler;					
		}

		public override void Dispose()
		{			
			if (_dragManager)
			{
				_dragManager.START_DRAG -= OnStartDrag;
				_dragManager.STOP_DRAG -= OnStopDrag;
				_dragManager = null;
			}				

			LogicTick -= Tickhandler;
		}

		private void Tickhandler()
		{
			// A wall row is re-measured on every tick, re-sorting it and recomputing size and
			// centre, so the arrows follow walls that move.
			if (_targetWall != null)
			{
				Validate(_targetWall);
				return;
			}
			if (_targetBuilding != null)
			{
				transform.position = _targetBuilding.PositionCenter;
			}
		}

		public void Validate(LocationBuilding building)
		{		    
		    _targetWall = null;
            _targetBuilding = building;

		    // A null building clears both targets but leaves the arrows shown where they were.
		    if (building == null)
		        return;

		    gameObject.SetActive(true);
		    transform.position = building.PositionCenter;
		    SetWidth(building.Size.width);
		    SetHeight(building.Size.width);
		    PlayAnimationBeginning();
		}

		public void Validate(LocationBuilding[] buildings)
		{
			// A row needs at least two pieces; a single wall goes through the building overload.
			if (buildings == null || buildings.Length < 2) {
				return;
			}

			var collection = SortArray(buildings);						

			Vector3 position;
			position = new Vector3();
			// Row length assumes equal pieces, e.g. three walls of width 1 give 3; the centre is
			// the midpoint of the leftmost and rightmost centres after sorting by x, e.g. x 0 and
			// 2 give 1.
			float width = collection[0].Size.width * collection.Length;

			Vector3 start = collection[0].PositionCenter;
			Vector3 end = collection[collection.Length - 1].PositionCenter;
			float posX = (start.x + end.x) / 2;
			float posZ = (start.z + end.z) / 2;
			
			// Horizontal rows stretch the z-axis arrows to the row length and vertical rows the
			// x-axis arrows; with no direction the position stays the zero vector and the arrow
			// spacing is left unchanged.
			if (_wallManager != null && _wallManager.Direction != SelectDirection.None)
			{
				if (_wallManager.Direction == SelectDirection.Horizontal)
				{
					position = new Vector3(posX, 0, posZ);
					SetHeight(width);
					SetWidth(collection[0].Size.width);
				}
			}

			if (_wallManager != null && _wallManager.Direction != SelectDirection.None)
			{
				if (_wallManager.Direction == SelectDirection.Vertical)
				{
					position = new Vector3(posX, 0, posZ);
					SetWidth(width);
					SetHeight(collection[0].Size.width);
				}
			}

			_targetWall = collection;
			gameObject.SetActive(true);
			transform.position = position;
		}	

		public void Unselect()
		{									
			_targetWall = null;
			_targetBuilding = null;			

			_leftArrow.transform.localPosition = Vector3.zero;
			_frontArrow.transform.localPosition = Vector3.zero;
			_rightArrow.transform.localPosition = Vector3.zero;
			_backArrow.transform.localPosition = Vector3.zero;

			gameObject.SetActive(false);
		}	

		/// <summary>
		/// Moves the left and front arrows out along x to minus and plus value; SetHeight does the
		/// same for the right and back arrows along z.
		/// </summary>
		public void SetWidth(float value)
		{
			_leftArrow.transform.localPosition = new Vector3(-value, 0, 0);
			_frontArrow.transform.localPosition = new Vector3(value, 0, 0);
		}

		public void SetHeight(float value)
		{
			_rightArrow.transform.localPosition = new Vector3(0, 0, value);
			_backArrow.transform.localPosition = new Vector3(0, 0, -value);
		}


		private LocationBuilding[] SortArray(LocationBuilding[] buildings)
		{
			if (buildings == null)
			{
				return null;
			}
			
			var list = buildings.ToList();
			// Orders pieces by ascending x of their centres; pieces with equal x compare as equal.
			list.Sort(delegate (LocationBuilding x, LocationBuilding y)
			          {
						if (x.PositionCenter.x > y.PositionCenter.x)
				          	return 1;
			              if (x.PositionCenter.x < y.PositionCenter.x)
				          	return -1;
			              return 0;
			          });

			return list.ToArray();
		}

		private void AddAnimationComponent(GameObject arrow)
		{
			if (arrow == null)
			{
				return;
			}

			// The search includes inactive children; only the first Animator found is kept, and it
			// is disabled.
			Animator[] components = arrow.GetComponentsInChildren<Animator> (true);
			if (components != null
			    && _animationList != null
			    && components.Any())
			{
				Animator component = components.First();
				_animationList.Add(component);
				component.enabled = false;
			}
		}

		private void OnStartDrag(DragBuilding[] buildings)
		{
			foreach (Animator component in _animationList)
			{
				component.gameObject.layer = 10;
			}
		}

		private void OnStopDrag(DragBuilding[] buildings)
		{
			foreach (Animator component in _animationList)
			{
				component.gameObject.layer = 0;
			}
		}

		private void PlayAnimationBeginning()
		{
		}

		private void CleanEvents()
		{
			Unselect();

			if(!_currentLocation)
			{
				return;
			}

			LocationDragManager manager = _currentLocation.Managers.Get<LocationDragManager>();

			if(manager)
			{
				manager.START_DRAG -= OnStartDrag;
				manager.STOP_DRAG -= OnStopDrag;													
			}

			_wallManager = null;
		}
	}
}
