/*
 * Turns battle touches into landing events. Touches that begin on a raycast hit are tracked by id,
 * with their start time, hit point, and the camera's center and height. A tap released within 0.25
 * with no camera movement fires Landing once. A hold of 0.5 with a still camera switches on
 * landing mode, in which each held touch fires Landing again every 0.25 of unscaled time. Any
 * camera pan or zoom past the threshold drops all tracked touches, and LandingEnd fires when every
 * touch in an input event has ended.
 */
using System;
using System.Collections.Generic;
using Common.Utilities;
using Constants;
using InputSystem;
using Injection;
using Locations.Managers;
using Locations.Supports;
using MVC;
using Pirates;
using Supports;
using UnityEngine;
using Utilities.ExtensionsMethods;
using Touch = InputSystem.Touch;

namespace Locations.Logics
{
   
    public class LocationBattleTouchLogic : LocationLogic
    {
        public event Action<TouchInfo> Landing
        {
            add { _landingListener.Add(value); }
            remove { _landingListener.Remove(value); }
        }

        public event Action LandingEnd
        {
            add { _landingEndListener.Add(value); }
            remove { _landingEndListener.Remove(value); }
        }

        [Inject]
        private GlobalInputController _inputController;

        [Inject]
        private CoordinateConverter _converter;

        [Inject]
        private GameConfiguration _configuration;

        [Inject]
        private LocationViewManager _viewManager;

        [Inject]
        private Pirates.Managers.GameStateManager _stateManager;

        /// <summary>
        /// _landing is true while touches have been held long enough for Landing to repeat. The two
        /// time fields are in milliseconds and are converted in Initialize.
        /// </summary>
        private bool _landing;
        private float _checkTime;
        private float _checkTimeLanding;
        private float _battleLandingTime = 500;
        private float _battleLandingEventTime = 250;
        private float _battleLandingDragThreshould;

        private readonly OneListener<TouchInfo>    _landingListener    = new OneListener<TouchInfo>();
        private readonly OneListener               _landingEndListener = new OneListener();
        private readonly Dictionary<int, TouchInfo> _touchInfos        = new Dictionary<int, TouchInfo>();
        
        protected override void Initialize()
        {
            _touchInfos.Clear();

            _inputController.OnTouch += OnTouchHandler;
            LogicTick += LogicTickHandler;

            // The values are divided by 1000: 500 gives a 0.5 hold before repeats start, and 250
            // gives a 0.25 tap window and repeat interval. The 1.0 threshold is the allowed camera
            // drift in both position and height.
            _checkTime = _battleLandingTime/1000.0f;
            _checkTimeLanding = _battleLandingEventTime/1000.0f;
            _battleLandingDragThreshould = 1.0f;
        }

        public override void Dispose()
        {
            _inputController.OnTouch -= OnTouchHandler;
            _landing = false;
            _touchInfos.Clear();
            _landingListener.RemoveAll();
            base.Dispose();
        }

        private void LogicTickHandler()
        {
            var count = _touchInfos.Count;
            if (count == 0)
            {
                // nothing...
            }
            else
            {
                var time               = TimeManager.unscaledTime;
                var currentLocationPos  = _viewManager.CenterOfScreenLogicPoint; 
                var currentLocationCamHeight = _viewManager.CameraHeight;

                var isValidLand = false;
                // Landing starts only when every tracked touch has been held at least _checkTime.
                // Any younger touch ends the whole tick early, including the release check below.
                if (!_landing)
                {
                    foreach (var info in _touchInfos.Values)
                    {
                        if (time - info.TouchTime < _checkTime)
                        {
                            return;
                        }

                        var isValidPos = info.CameraPosition.Equals(currentLocationPos, _battleLandingDragThreshould);
                        var isValidCameraHeight = info.CameraHeight.EqualsThreshold(currentLocationCamHeight, _battleLandingDragThreshould);

                        // The camera moved or zoomed past the threshold since this touch began, so
                        // the gesture counts as a camera drag and all tracked touches are dropped.
                        if (!isValidPos || !isValidCameraHeight)
                        {
                            _touchInfos.Clear();
                            break;
                        }

                        isValidLand = true;
                    }

                    _landing |= isValidLand;
                }

                if (_landing)
                {
                    foreach (var info in _touchInfos.Values)
                    {
                        // Repeats Landing per touch. For a touch at 0 with _checkTime 0.5, the
                        // first dispatch comes on the tick landing starts (0.5 - 0 > 0.25).
                        // TouchTime then becomes 0.5, so the next dispatch needs a tick after
                        // 0.75.
                        if (time - info.TouchTime > _checkTimeLanding)
                        {
                            info.TouchTime = time;
                            DispatchTouchEvent(info);
                        }
                    }
                }
            }

            // Once no finger is down, tracked touches and landing mode reset even if no Ended
            // phase arrived.
            if (_inputController.CurrentTouchCount == 0 && _landing)
            {
                _touchInfos.Clear();
                _landing = false;
            }
        }

        private void OnTouchHandler(Touch[] touches)
        {
            // Touch input is ignored during a battle replay or when no state manager was injected.
            if(_stateManager == null || (Pirates.Types.GameState) _stateManager.Current == Pirates.Types.GameState.BATTLE_REPLAY)
            {
                return;
            }

            // One pooled list serves all three phases. It is cleared between phases and pushed
            // back to the pool at the end.
            var touchesList = touches.GetTouches(TouchPhase.Began, ListPool<Touch>.Pop(touches.Length));
            OnBeganTouches(touchesList);
            
            touchesList.Clear();
            touchesList = touches.GetTouches(TouchPhase.Moved, touchesList);
            OnMoveTouches(touchesList);
            
            touchesList.Clear();
            touchesList = touches.GetTouches(TouchPhase.Ended, touchesList);
            OnEndTouches(touchesList);

            // True when every touch in the array ended in this event. An empty array also matches,
            // since 0 equals 0.
            if (touches.Length == touchesList.Count)
            {
                DispatchTouchEndEvent();
            }

            ListPool<Touch>.Push(touchesList);
        }
        
        private void OnBeganTouches(IEnumerable<Touch> touches)
        {
            if (touches == null) return;

            foreach (var touch in touches)
            {
                // A known id is not restarted, so its start time and camera snapshot stay as first
                // recorded.
                if (_touchInfos.ContainsKey(touch.TouchId))
                {
                    continue;
                }

                // Touches whose raycast hits nothing are never tracked.
                var hit = GetHit(touch.Position);
                if (hit == null)
                {
                    continue;
                }

                var info = new TouchInfo
                {
                    Id      = touch.TouchId,
                    TouchTime = TimeManager.unscaledTime,
                    Position = hit,
                    CameraPosition = _viewManager.CenterOfScreenLogicPoint,
                    CameraHeight = _viewManager.CameraHeight
                };

                _touchInfos.Add(touch.TouchId, info);
            }
        }
        
        private void OnMoveTouches(IEnumerable<Touch> touches)
        {
            if(touches == null) return;

            foreach (var touch in touches)
            {
                if (_touchInfos.ContainsKey(touch.TouchId))
                {
                    // The point becomes null when the finger moves off anything the raycast hits.
                    _touchInfos[touch.TouchId].Position = GetHit(touch.Position);
                }
            }
        }
        
        private void OnEndTouches(IEnumerable<Touch> touches)
        {
            if (touches == null) return;

            var time = TimeManager.unscaledTime;
            var currentLocationPos = _viewManager.CenterOfScreenLogicPoint;
            var currentLocationCamHeight = _viewManager.CameraHeight;
            
            foreach (var touch in touches)
            {
                if (!_touchInfos.ContainsKey(touch.TouchId))
                {
                    continue;
                }
                    
                var info = _touchInfos[touch.TouchId];
                // A quick release with a still camera fires one Landing. Repeats reset TouchTime,
                // so a release within 0.25 of the last repeat also fires one more.
                if (time - info.TouchTime < _checkTimeLanding)
                {
                    var isValidPos = info.CameraPosition.Equals(currentLocationPos, _battleLandingDragThreshould);
                    var isValidCameraHeight = info.CameraHeight.EqualsThreshold(currentLocationCamHeight, _battleLandingDragThreshould);
                    if (isValidPos && isValidCameraHeight)
                    {
                        DispatchTouchEvent(info);
                    }
                }
                
                _touchInfos.Remove(info.Id);
            }
            
            // Landing mode ends once the last tracked touch is released.
            _landing &= (_touchInfos.Count != 0);
        }
        
        private PointF GetHit(Vector3 position)
        {
            var hit = _inputController.GetRaycastHit(position);
            // Null when the raycast misses; otherwise the world hit point is converted to logic
            // coordinates.
            return hit == null ? null : _converter.GameWorldPoingToLogic(hit.Value.point, null);
        }

        private void DispatchTouchEvent(TouchInfo info)
        {
            _landingListener.Invoke(info);
        }

        private void DispatchTouchEndEvent()
        {
            _landingEndListener.Invoke();
        }

        public class TouchInfo
        {
            public int Id;
            /// <summary>
            /// Start time of the touch, moved forward to the time of each repeated Landing
            /// dispatch.
            /// </summary>
            public float TouchTime;
            public PointF Position;
            public PointF CameraPosition;
            public float CameraHeight;
        }
    }
}
