namespace Common.Utilities.Console
{
    using System;
    using System.Collections.Generic;

    using UnityEngine;

    /// <summary>
    /// Screen zones used to unlock the console.
    /// </summary>
    [Serializable]
    public class UnlockZone
    {
        /// <summary>
        /// No zone.
        /// </summary>
        public static readonly Vector2 None = Vector2.zero;

        /// <summary>
        /// Top left corner.
        /// </summary>
        public static readonly Vector2 TopLeft = new Vector2(0.0f, 1.0f);

        /// <summary>
        /// Top center.
        /// </summary>
        public static readonly Vector2 TopCenter = new Vector2(0.5f, 1.0f);

        /// <summary>
        /// Top right corner.
        /// </summary>
        public static readonly Vector2 TopRight = new Vector2(1.0f, 1.0f);

        /// <summary>
        /// Center left.
        /// </summary>
        public static readonly Vector2 CenterLeft = new Vector2(0.0f, 0.5f);

        /// <summary>
        /// Center of screen.
        /// </summary>
        public static readonly Vector2 CenterCenter = new Vector2(0.5f, 0.5f);

        /// <summary>
        /// Center right.
        /// </summary>
        public static readonly Vector2 CenterRight = new Vector2(1.0f, 0.5f);

        /// <summary>
        /// Bottom left corner.
        /// </summary>
        public static readonly Vector2 BottomLeft = new Vector2(0.0f, 0.0f);

        /// <summary>
        /// Bottom center.
        /// </summary>
        public static readonly Vector2 BottomCenter = new Vector2(0.5f, 0.0f);

        /// <summary>
        /// Bottom right corner.
        /// </summary>
        public static readonly Vector2 BottomRight = new Vector2(1.0f, 0.0f);

        /// <summary>
        /// Normalized positions of zones by type.
        /// </summary>
        public static Dictionary<UnlockZoneType, Vector2> Zones = new Dictionary<UnlockZoneType, Vector2>()
        {
            { UnlockZoneType.None, None },
            { UnlockZoneType.TopLeft, TopLeft },
            { UnlockZoneType.TopCenter, TopCenter },
            { UnlockZoneType.TopRight, TopRight },
            { UnlockZoneType.CenterLeft, CenterLeft },
            { UnlockZoneType.CenterCenter, CenterCenter },
            { UnlockZoneType.CenterRight, CenterRight },
            { UnlockZoneType.BottomLeft, BottomLeft },
            { UnlockZoneType.BottomCenter, BottomCenter },
            { UnlockZoneType.BottomRight, BottomRight }
        };

        /// <summary>
        /// Type of unlock zone.
        /// </summary>
        [Serializable]
        public enum UnlockZoneType
        {
            /// <summary>
            /// These numeric values are what the inspector stores for each zone in serialized
            /// lists, so renumbering changes which zone saved scenes and prefabs point to.
            /// </summary>
            None = 0,
            /// <summary>
            /// Each entry below maps through Zones to a normalized screen point, where (0,0) is the
            /// bottom-left and (1,1) the top-right, matching Unity touch coordinates.
            /// </summary>
            TopLeft = 1,
            TopCenter = 2,
            TopRight = 3,
            CenterLeft = 4,
            CenterCenter = 5,
            CenterRight = 6,
            BottomLeft = 7,
            BottomCenter = 8,
            /// <summary>
            /// A zone without an entry in Zones is never checked by the unlock sequence, so any new
            /// member needs a matching dictionary entry.
            /// </summary>
            BottomRight = 9
        }
    }
}
