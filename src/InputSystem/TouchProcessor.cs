/*
 * Turns Unity touch input, or left mouse button input when no finger is down, into a list of
 * TouchInfo entries and raises the Touch event once per frame when that list is not empty. Real
 * touches are converted directly every frame. The mouse path emulates a single finger with id 0.
 * It keeps the press's Began entry and its latest Move entry in _touches between frames, so later
 * frames can compute deltas and tell whether a press is in progress.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

namespace InputSystem
{
    public class TouchProcessor : MonoBehaviour
    {
        /// <summary>
        /// Raised from Update with every entry built this frame; a frame that produces no entries
        /// raises nothing.
        /// </summary>
        public event Action<TouchProcessorEvent> Touch;

        /// <summary>
        /// Used only for mouse emulation: it holds at most one Began and one Move entry for id 0
        /// and is cleared when the press ends.
        /// </summary>
        private readonly List<TouchInfo> _touches = new List<TouchInfo>();

        /// <summary>
        /// Unity phases other than Began, Moved and Ended, such as Stationary and Canceled, map to
        /// Phase.None.
        /// </summary>
        private Phase GetPhase(TouchPhase phase)
        {
            switch(phase)
            {
                case TouchPhase.Began:
                    return Phase.Began;
                case TouchPhase.Moved:
                    return Phase.Move;
                case TouchPhase.Ended:
                    return Phase.End;
            }
            return Phase.None;
        }

        private void Update()
        {
            List<TouchInfo> touchesInfo = new List<TouchInfo>();

            // Touch input takes precedence, so mouse state is not read and _touches is not updated
            // while any finger is down.
            if (Input.touchCount > 0)
            {
                UnityEngine.Touch[] touches = Input.touches;
                foreach (UnityEngine.Touch touch in touches)
                {
                    // PreviousPosition is rebuilt as position minus deltaPosition; for example,
                    // position (200,300) with delta (5,-2) gives (195,302).
                    touchesInfo.Add(new TouchInfo(touch.fingerId, touch.position, touch.position - touch.deltaPosition, touch.deltaPosition, GetPhase(touch.phase), Locations.Logics.TimeManager.unscaledTime));
                }
            }
            else
            {
                bool mouseDown = Input.GetMouseButtonDown(0);
                bool mouseUp = Input.GetMouseButtonUp(0);
                bool mouse = Input.GetMouseButton(0);
                // A stored Began means a mouse press from an earlier frame is still held.
                TouchInfo began = _touches.FirstOrDefault(x => x.Id == 0 && x.Phase == Phase.Began);
                // Movement is handled only from the frame after the press, because began is still
                // null on the press frame itself.
                if((began != null) && mouse)
                {
                    Vector3 prevPosition = began.Position;
                    int index = -1;
                    TouchInfo move = _touches.FirstOrDefault(x => x.Id == 0 && x.Phase == Phase.Move);
                    if(move != null)
                    {
                        // The last Move is the reference point when one exists, so each delta
                        // covers one frame's travel rather than the distance from the press point.
                        prevPosition = move.Position;
                        index = _touches.IndexOf(move);
                    }
                    Vector3 mousePos = Input.mousePosition;
                    Vector3 mouseMove = mousePos - prevPosition;
                    // If movement is 0.1 pixels or less on every axis, no Move entry is made; a
                    // delta of (0.05,0,0) is ignored.
                    if ((Math.Abs(mouseMove.x) > 0.1f || Math.Abs(mouseMove.y) > 0.1f || Math.Abs(mouseMove.z) > 0.1f))
                    {
                        var touchMove = new TouchInfo(0, mousePos, prevPosition, mousePos - prevPosition, Phase.Move, Locations.Logics.TimeManager.unscaledTime);
                        touchesInfo.Add(touchMove);
                        // Replacing the entry in place keeps at most one Move entry in _touches.
                        if (index != -1)
                        {
                            _touches[index] = touchMove;
                        }
                        else
                        {
                            _touches.Add(touchMove);
                        }
                    }
                }

                // A press starts only when none is recorded, so a second down without an end in
                // between adds nothing.
                if (mouseDown && (began == null))
                {
                    var touchDown = new TouchInfo(0, Input.mousePosition, Input.mousePosition, Vector3.zero, Phase.Began, Locations.Logics.TimeManager.unscaledTime);
                    _touches.Add(touchDown);
                    // Listeners get a copy, so the stored Began is a separate instance from the
                    // one they receive.
                    touchesInfo.Add(touchDown.Clone());
                }
                // The !mouse check also ends a recorded press when the button is no longer held,
                // even in a frame that reports no up event.
                if (mouseUp || !mouse)
                {
                    if (began != null)
                    {
                        Vector3 prevPosition = began.Position;
                        TouchInfo move = _touches.FirstOrDefault(x => x.Id == 0 && x.Phase == Phase.Move);
                        if (move != null)
                        {
                            prevPosition = move.Position;
                        }
                        // The End delta is measured from the last Move position, or from the press
                        // point if the mouse never moved past the threshold.
                        var touchEnd = new TouchInfo(0, Input.mousePosition, prevPosition, Input.mousePosition - prevPosition, Phase.End, Locations.Logics.TimeManager.unscaledTime);
                        touchesInfo.Add(touchEnd);
                        // Clearing drops both the Began and the Move entry, so the next down
                        // starts a fresh press.
                        _touches.Clear();
                        _touches.Remove(began);
                    }
                }
            }

            if (touchesInfo.Count > 0)
            {
                if (Touch != null)
                {
                    Touch(new TouchProcessorEvent(touchesInfo.ToArray()));
                }
            }
        }
    }
}
