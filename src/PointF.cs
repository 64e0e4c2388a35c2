/*
 * Fractional grid position kept as a reference type, so every holder of one instance sees that
 * instance's changes. Its members split by whether they mutate: SetTo, CopyFrom, Add and Remove
 * change this instance and return it for chaining, while the operators and Zero allocate new
 * instances. Pop hands out a pooled instance reset to the given coordinates, and Push stores one
 * for reuse. Equality is exact on both coordinates, and a distance-based Equals serves tolerance
 * checks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A position on the location grid with a fractional part. It is a mutable class: the hot paths
/// take instances from a pool with Pop and give them back with Push.
/// </summary>
public class PointF
{
    /// <summary>
    /// A new zero point each time, as callers may change the one they get.
    /// </summary>
    public static PointF Zero
    {
        get { return new PointF(0f, 0f); }
    }

    /// <summary>
    /// Shared by every caller; an instance given to Push may come back from a later Pop, so its
    /// former holder must stop using it.
    /// </summary>
    private static readonly Stack<PointF> Pool = new Stack<PointF>();

    public float x;
    public float y;

    public PointF()
    {
    }

    public PointF(float x, float y)
    {
        this.x = x;
        this.y = y;
    }

    public PointF(Point point) : this(point.x, point.y)
    {
    }

    public bool IsNaN
    {
        get { return float.IsNaN(x) || float.IsNaN(y); }
    }

    public static PointF Pop()
    {
        // A reused instance is zeroed, so Pop never returns leftover coordinates.
        return Pool.Count > 0 ? Pool.Pop().SetTo(0f, 0f) : new PointF();
    }

    public static PointF Pop(float x, float y)
    {
        return Pop().SetTo(x, y);
    }

    public static void Push(PointF point)
    {
        // Null is ignored rather than stored, so Pop never yields null.
        if (point != null)
        {
            Pool.Push(point);
        }
    }

    public static float Distance(PointF a, PointF b)
    {
        float dx = a.x - b.x;
        float dy = a.y - b.y;
        return (float)Math.Sqrt(dx * dx + dy * dy);
    }

    public PointF SetTo(float x, float y)
    {
        this.x = x;
        this.y = y;
        return this;
    }

    public PointF CopyFrom(PointF point)
    {
        return SetTo(point.x, point.y);
    }

    public PointF CopyFrom(Point point)
    {
        return SetTo(point.x, point.y);
    }

    public PointF Add(PointF point)
    {
        // Mutates in place: Pop(1, 2).Add(new Point(3, 4)) leaves that pooled instance at (4, 6).
        return SetTo(x + point.x, y + point.y);
    }

    public PointF Add(Point point)
    {
        return SetTo(x + point.x, y + point.y);
    }

    public PointF Remove(PointF point)
    {
        return SetTo(x - point.x, y - point.y);
    }

    /// <summary>
    /// True when the two positions are no farther apart than threshold.
    /// </summary>
    public bool Equals(PointF other, float threshold)
    {
        // Measured from (0, 0), the point (3, 4) lies at distance 5, so it matches with a
        // threshold of 5 but not with 4.9; null never matches.
        return !ReferenceEquals(other, null) && Distance(this, other) <= threshold;
    }

    public override bool Equals(object obj)
    {
        // A non-PointF becomes null under as, and this is never null, so such an object compares
        // unequal.
        return this == obj as PointF;
    }

    public override int GetHashCode()
    {
        return (x.GetHashCode() * 397) ^ y.GetHashCode();
    }

    public override string ToString()
    {
        return "(" + x + ", " + y + ")";
    }

    public static PointF operator +(PointF a, PointF b)
    {
        return new PointF(a.x + b.x, a.y + b.y);
    }

    public static PointF operator *(PointF a, int k)
    {
        return new PointF(a.x * k, a.y * k);
    }

    public static PointF operator *(PointF a, float k)
    {
        return new PointF(a.x * k, a.y * k);
    }

    public static PointF operator /(PointF a, int k)
    {
        return new PointF(a.x / k, a.y / k);
    }

    public static PointF operator /(PointF a, float k)
    {
        return new PointF(a.x / k, a.y / k);
    }

    public static bool operator ==(PointF a, PointF b)
    {
        if (ReferenceEquals(a, b))
        {
            return true;
        }
        if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
        {
            return false;
        }
        // Exact float comparison; use Equals with a threshold for nearby positions.
        return a.x == b.x && a.y == b.y;
    }

    public static bool operator !=(PointF a, PointF b)
    {
        return !(a == b);
    }

    public static implicit operator PointF(Point point)
    {
        return new PointF(point.x, point.y);
    }

    public static explicit operator PointF(Vector2 v)
    {
        return new PointF(v.x, v.y);
    }
}
