/*
 * Defines nine normalized positions on a unit square, with x running from 0 at the left to 1 at
 * the right and y from 0 at the bottom to 1 at the top, plus None. The Zones table maps each
 * UnlockZoneType to one of these positions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UnlockZone
{
    /// <summary>
    /// None shares (0, 0) with BottomLeft, so the vector alone cannot tell the two apart.
    /// </summary>
    public static readonly Vector2 None = new Vector2(0, 0);

    //TopLeft       TopCenter       TopRight
    public static readonly Vector2 TopLeft = new Vector2(0, 1);
    public static readonly Vector2 TopCenter = new Vector2(0.5f, 1);
    public static readonly Vector2 TopRight = new Vector2(1, 1);

    //LeftCenter    CenterCenter    RightCenter
    public static readonly Vector2 CenterLeft = new Vector2(0, 0.5f);
    public static readonly Vector2 CenterCenter = new Vector2(0.5f, 0.5f);
    public static readonly Vector2 CenterRight = new Vector2(1, 0.5f);

    //BottomLeft    BottomCenter    BottomRight
    public static readonly Vector2 BottomLeft = new Vector2(0, 0);
    public static readonly Vector2 BottomCenter = new Vector2(0.5f, 0);
    public static readonly Vector2 BottomRight = new Vector2(1, 0);

    /// <summary>
    /// This static table is public and mutable, and looking up a key it does not contain throws
    /// KeyNotFoundException.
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
}
