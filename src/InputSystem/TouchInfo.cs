/*
 * Immutable snapshot of one pointer contact for one frame: id, current and previous screen
 * position, the movement between them, phase and time stamp. Values are set only through the
 * constructor, so Clone just passes them all into a new instance.
 */
using UnityEngine;

namespace InputSystem
{
    public class TouchInfo
    {
        public TouchInfo(int id, Vector3 position, Vector3 previousPosition, Vector3 movePosition, Phase phase, float time)
        {
            Id = id;
            Position = position;
            PreviousPosition = previousPosition;
            MovePosition = movePosition;
            Phase = phase;
            TimeStamp = time;
        }

        public int Id { get; private set; }

        public Vector3 Position { get; private set; }

        public Vector3 PreviousPosition { get; private set; }

        /// <summary>
        /// Holds whatever delta the caller supplies; TouchProcessor passes Position minus
        /// PreviousPosition, so (110,50) after (100,50) gives (10,0).
        /// </summary>
        public Vector3 MovePosition { get; private set; }

        public Phase Phase { get; private set; }

        public float TimeStamp { get; private set; }

        public override string ToString()
        {
            return string.Format("Id: {0}, Position: {1}, PreviousPosition: {2}, MovePosition: {3}, Phase: {4}, TimeStamp: {5}", this.Id, this.Position, this.PreviousPosition, this.MovePosition, this.Phase, this.TimeStamp);
        }

        public TouchInfo Clone()
        {
            TouchInfo touchInfo = new TouchInfo(this.Id, this.Position, this.PreviousPosition, this.MovePosition, this.Phase, this.TimeStamp);
            return touchInfo;
        }
    }
}
