/*
 * Plain data record for one touch point, holding phase, id, position and movement delta, with a
 * readable ToString for logging.
 */
using UnityEngine;

namespace InputSystem
{
    public class Touch
    {
        public Touch(TouchPhase phase, Vector3 position)
        {
            this.Phase = phase;
            this.Position = position;
        }

        /// <summary>
        /// Neither constructor sets TouchId or DeltaPosition; they stay at defaults until assigned.
        /// </summary>
        public Touch()
        {
        }

        public TouchPhase Phase { get; set; }

        public int TouchId { get; set; }

        public Vector3 Position { get; set; }

        public Vector3 DeltaPosition { get; set; }

        public override string ToString()
        {
            return string.Format("[Touch: Phase={0}, TouchId={1}, Position={2}, DeltaPosition={3}]", Phase, TouchId, Position, DeltaPosition);
        }
    }
}
