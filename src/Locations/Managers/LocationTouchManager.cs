/*
 * Turns raw touches into building selection and drag actions. On each input callback, TouchHandler
 * builds the list of touchable buildings and hit-tests the began, moved and ended touches against
 * it, feeding the results to OnBegan, OnMove and OnEnd in that order. OnBegan records the touched
 * building, touch id, local offset and camera center. OnMove drags the selection while that
 * building is selected and draggable, and OnEnd finishes a drag, toggles selection or clears it,
 * unless the camera moved more than one logic unit since the touch began. Touch results and their
 * points come from pools and are returned after each handler.
 */
using System;
using System.Collections.Generic;
using Common.Utilities;
using Injection;
using InputSystem;
using UnityEngine;
using Utilities.ExtensionsMethods;

namespace Locations.Managers
{
    public class LocationTouchManager : LocationManager
    {
        [Inject]
        private LocationBuildingManager BuildingManager;

        [Inject]
        private LocationBuildManager BuildManager;

        [Inject]
        private LocationDragManager DragManager;

        [Inject]
        private LocationSelectManager SelectManager;

        [Inject]
        private LocationViewManager ViewManager;

        [Inject]
        private LocationSoundManager SoundManager;

        [Inject]
        private GlobalInputController GlobalInputController;

        [Inject]
        private CoordinateConverter Converter;

        private LocationBuilding _touch;
        private bool _viewPositionChanged;
        private int _touchId;

        /// <summary>
        /// NaN marks "no offset recorded"; OnMove refuses to drag while IsNaN holds, and Dispose
        /// restores NaN.
        /// </summary>
        private readonly PointF _touchOffset = new PointF(float.NaN, float.NaN);

        /// <summary>
        /// Static, so it is shared by all instances; it is cleared and refilled at the start of
        /// every TouchHandler call.
        /// </summary>
        private static readonly List<LocationBuilding> TempList = new List<LocationBuilding>(256);

        /// <summary>
        /// Camera center captured when a building is touched; OnMove compares against it to detect
        /// panning.
        /// </summary>
        private readonly PointF _touchViewHVPosition = new PointF(0.0f, 0.0f);

      
        public override void Dispose()
        {
            _touch = null;
            _viewPositionChanged = false;
            _touchId = -1;
            _touchOffset.SetTo(float.NaN, float.NaN);

            GlobalInputController.OnTouch -= TouchHandler;
            base.Dispose();
        }

        protected override void Initialize()
        {
            GlobalInputController.OnTouch += TouchHandler;
        }

        public void TouchHandler(InputSystem.Touch[] touches)
        {
            TempList.Clear();
            GetCollection(TempList);

            LocationTouchResult targetBegan;
            // Each result is disposed right after its handler, returning it and its points to the
            // pools, so handlers must copy any PointF they need to keep, as OnBegan does.
            OnBegan(targetBegan = GetTouchResult(TempList, touches.GetTouch(TouchPhase.Began)));
            if (targetBegan != null)
            {
                targetBegan.Dispose();
            }

            LocationTouchResult targetMove;
            // Moves skip the location-collider and layer checks and pass skip to HitTest, so a
            // moving finger still yields a result with its logic position.
            OnMove(targetMove = GetTouchResult(TempList, touches.GetTouch(TouchPhase.Moved), skipLocationCollider:true));
            if (targetMove != null)
            {
                targetMove.Dispose();
            }

            LocationTouchResult targetEnd;
            OnEnd(targetEnd = GetTouchResult(TempList, touches.GetTouch(TouchPhase.Ended)));
            if (targetEnd != null)
            {
                targetEnd.Dispose();
            }
        }

        public void OnBegan(LocationTouchResult target)
        {
            if (target != null)
            {
                var building = target.Target as LocationBuilding;
                // A began touch on empty ground, where building is null, keeps any earlier _touch.
                if (building != null && building != _touch)
                {
                    _touch = building;
                }

                _viewPositionChanged = false;
                // Touch id, offset and camera center are recorded only when this touch actually
                // hit a building.
                if (_touch != null && building != null)
                {
                    _touchId = target.TouchId;
                    _touchOffset.CopyFrom(target.LocalPosition);

                    if (ViewManager && ViewManager.CenterOfScreenLogicPoint != null)
                    {
                        _touchViewHVPosition.CopyFrom(ViewManager.CenterOfScreenLogicPoint);
                    }

                    if (ViewManager)
                    {
                        ViewManager.LockCamera = true;
                    }
                    else
                    {
                        Common.Utilities.Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "view manager is null");
                    }
                }
            }
        }

        public void OnMove(LocationTouchResult target)
        {
            // Unlocked on every call, even with a null result; it is relocked below only while a
            // drag is in progress.
            ViewManager.LockCamera = false;

            if (target != null)
            {
                var position = ViewManager.CenterOfScreenLogicPoint;
                // Example: start center (10,10) and current (10,11.5). y differs by 1.5, which is
                // more than 1, so the gesture counts as a pan and OnEnd will neither select nor
                // stop a drag.
                if (Mathf.Abs(position.x - _touchViewHVPosition.x) > 1.0f ||
                    Mathf.Abs(position.y - _touchViewHVPosition.y) > 1.0f)
                {
                    _viewPositionChanged = true;
                }

                // Dragging needs every one of these: the drag manager ready, the touched building
                // selected, the same finger as the began touch, a draggable building and a
                // recorded offset.
                if (DragManager.Initialized && _touch != null && SelectManager.IsSelected(_touch) &&
                    target.TouchId == _touchId && _touch.Draggable && !_touchOffset.IsNaN)
                {
                    ViewManager.LockCamera = true;

                    var collection = SelectManager.Collection;
                    if (collection != null)
                    {
                        // Swaps the touched building into index 0 of the array SelectManager
                        // holds, mutating it in place. For example, [A,B,C] with C touched becomes
                        // [C,B,A].
                        var index = Array.IndexOf(collection, _touch);
                        if (index != 0)
                        {
                            var tmp = collection[0];
                            collection[0] = _touch;
                            collection[index] = tmp;
                        }
                    }
                    else
                    {
                        collection = new[] { _touch };
                    }

                    DragManager.Drag(collection, _touchOffset, target.GlobalPosition);
                }
            }
        }

        public void OnEnd(LocationTouchResult target)
        {
            if (target != null)
            {
                ViewManager.LockCamera = false;

                // A release that touched no building while a drag is active stops that drag.
                if (!_viewPositionChanged && _touch == null && DragManager.IsDragNow)
                {
                    DragManager.StopDrag();
                }

                // Branch order: first, finish the drag of the touched building if stopping is
                // allowed. Next, a tap on an undragged building outside build mode toggles its
                // selection. Otherwise, a non-pan release outside build mode either clears
                // everything or plays the unavailable sound.
                if (!_viewPositionChanged && _touch != null && target.TouchId == _touchId &&
                    DragManager.IsDrag(_touch) && DragManager.IsStopDragAvailable)
                {
                    DragManager.StopDrag();
                }
                else if (!_viewPositionChanged && _touch && target.TouchId == _touchId && !DragManager.IsDrag(_touch) &&
                         !BuildManager.BuildNow)

                {
                    if (SelectManager.IsSelected(_touch))

                    {
                        SelectManager.Unselect();
                    }
                    else
                    {
                        // The enclosing condition already required IsDrag(_touch) to be false, so
                        // this passes whenever IsDrag gives the same answer, stopping any other
                        // drag before selecting.
                        if (!DragManager.IsDrag(_touch))
                        {
                            DragManager.StopDrag();
                        }

                        SelectManager.Select(_touch);
                    }
                }
                else if (!_viewPositionChanged && !BuildManager.BuildNow)
                {
                    if (_touch == null && !DragManager.IsDragNow)
                    {
                        DragManager.StopDrag();
                        SelectManager.Unselect();
                    }
                    else
                    {
                        SoundManager.PlayStopDragUnavailable();
                    }
                }

                // Cleared after every ended touch that produced a result, whichever branch ran;
                // the offset and camera center are left as they are.
                _touch = null;
                _touchId = -1;
            }
        }

        private void GetCollection(List<LocationBuilding> result)
        {
            // While building, only the build manager's list is a candidate. Otherwise drag targets
            // are appended after placed buildings, so GetUnderPoint, which scans from the end,
            // tests them first.
            if (BuildManager.BuildNow)
            {
                BuildManager.GetList(result);
            }
            else
            {
                BuildingManager.GetList(result);
                if (DragManager.Targets != null)
                {
                    result.AddRange(DragManager.Targets);
                }
            }
        }

        public LocationTouchResult GetTouchResult(List<LocationBuilding> collection, InputSystem.Touch touch, bool skipLocationCollider = false)
        {
            if (collection != null && touch != null && this.GlobalInputController != null)
            {
                // Unless skipped, the touch must land on the location collider, and a hit whose
                // collider is on any layer other than 12 is rejected.
                if (skipLocationCollider || this.GlobalInputController.IsClickedLocationCollider(touch.Position))
                {
                    var result = this.GlobalInputController.GetRaycastHit(touch.Position);
                    if (result == null)
                    {
                        return null;
                    }

                    var collider = result.Value.collider;
                    if (!skipLocationCollider && collider != null && collider.gameObject.layer != 12)
                    {
                        return null;
                    }

                    var target = GetUnderPoint(collection, (Vector3) result.Value.point, skipHitTest: skipLocationCollider);
                    if (target != null)
                    {
                        target.TouchId = touch.TouchId;
                        target.Phase = (TouchPhase) touch.Phase;
                        return target;
                    }
                }
            }


            return null;
        }

        private LocationTouchResult GetUnderPoint(List<LocationBuilding> collection, Vector3 globalPoint, bool skipHitTest)
        {
            // The logic position is popped from the PointF pool, and ownership passes to the
            // returned result.
            var logicPosition = this.Converter.GameWorldPoingToLogic(globalPoint, PointF.Pop());
            var index = collection.Count;
            // Scans from the last element, so later entries win where hit areas overlap. A miss
            // returns its local point to the pool; a hit hands both points to the result.
            while (--index >= 0)
            {
                var target = collection[index];
                var localPoint = PointF.Pop().CopyFrom(logicPosition);
                var position = target.PositionF;
                localPoint.x -= position.x;
                localPoint.y -= position.y;
                if (target.HitTest(localPoint, skip: skipHitTest))
                {
                    return LocationTouchResult.Pop().Set(target, localPoint, logicPosition);;
                }

                PointF.Push(localPoint);
            }


            // A miss still yields a result holding only the logic position. Target stays null
            // because Dispose clears it before pooling and new instances start null.
            return LocationTouchResult.Pop().Set(logicPosition);;
        }
    }

    public class LocationTouchResult
    {
        public LocationObject Target;
        public PointF LocalPosition;
        public PointF GlobalPosition;
        public int TouchId;
        public TouchPhase Phase;

        private static readonly Stack<LocationTouchResult> Pool = new Stack<LocationTouchResult>(4);

        /// <summary>
        /// Reuses a disposed instance when one is pooled; otherwise it allocates.
        /// </summary>
        public static LocationTouchResult Pop()
        {
            if (Pool.Count == 0)
            {
                return new LocationTouchResult();
            }

            return Pool.Pop();
        }

        public LocationTouchResult Set(LocationObject target, PointF localPosition, PointF globalPosition)
        {
            Target = target;
            LocalPosition = localPosition;
            GlobalPosition = globalPosition;
            return this;
        }

        public LocationTouchResult Set(PointF globalPosition)
        {
            LocalPosition = null;
            GlobalPosition = globalPosition;
            return this;
        }

        /// <summary>
        /// Returns both points to the PointF pool and this instance to the result pool. Any
        /// reference kept afterwards sees recycled data.
        /// </summary>
        public void Dispose()
        {
            if (LocalPosition != null)
            {
                PointF.Push(LocalPosition);
            }

            if (GlobalPosition != null)
            {
                PointF.Push(GlobalPosition);
            }

            Target = null;
            TouchId = 0;
            Phase = TouchPhase.Began;
            Pool.Push(this);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            return obj is LocationTouchResult && Equals((LocationTouchResult) obj);
        }

        /// <summary>
        /// Compares Target, LocalPosition, TouchId and Phase; GlobalPosition is left out here and
        /// in GetHashCode alike.
        /// </summary>
        public bool Equals(LocationTouchResult other)
        {
            return Target == other.Target && LocalPosition == other.LocalPosition && TouchId == other.TouchId &&
                   Phase == other.Phase;
        }

        public override int GetHashCode()
        {
            var hashCode = Target != null ? Target.GetHashCode() : 0;
            hashCode = (hashCode * 397) ^ LocalPosition.GetHashCode();
            hashCode = (hashCode * 397) ^ TouchId;
            hashCode = (hashCode * 397) ^ (int) Phase;
            return hashCode;
        }
    }
}
