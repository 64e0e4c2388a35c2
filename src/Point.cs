/*
 * Integer grid cell held as a mutable value type, so assignment copies both coordinates, as Copy
 * and the Point(Point) constructor also do. Arithmetic operators build new points and truncate
 * toward zero wherever a float is involved. Equality compares both coordinates exactly, and
 * GetHashCode agrees with it. Conversion to Vector2 is implicit and keeps the values, while
 * conversions from PointF and Vector2 drop the fractional part.
 */
using System;
using UnityEngine;

/// <summary>
/// An integer cell of the location and map grids.
/// </summary>
public struct Point
{
    public static readonly Point Zero = new Point(0, 0);

    public int x;
    public int y;

    public Point(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    public Point(Point point) : this(point.x, point.y)
    {
    }

    public int Hash
    {
        // Sum of the coordinates, kept apart from GetHashCode, so (1, 2) and (2, 1) both give 3.
        get { return x + y; }
    }

    public int SqrLength
    {
        get { return x * x + y * y; }
    }

    public float Length
    {
        // Square root of SqrLength, so (3, -4) has length 5.
        get { return (float)Math.Sqrt(SqrLength); }
    }

    public Point Copy()
    {
        return new Point(x, y);
    }

    public void SetTo(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    public bool Equals(int x, int y)
    {
        return this.x == x && this.y == y;
    }

    public static float Distance(Point a, Point b)
    {
        return (a - b).Length;
    }

    public static float Distance(ref Point a, ref Point b)
    {
        // The refs are only read, so the result equals that of the by-value overload.
        return Distance(a, b);
    }

    /// <summary>
    /// The heading from a to b in radians, counted from the x axis towards the y axis.
    /// </summary>
    public static float Angle(Point a, Point b)
    {
        // The result lies between -π and π; from (0, 0) to (0, 1) it is π/2.
        return (float)Math.Atan2(b.y - a.y, b.x - a.x);
    }

    /// <summary>
    /// The format names the coordinates as {x} and {y}, e.g. "x:{x}, y:{y}".
    /// </summary>
    public string ToString(string format)
    {
        return format.Replace("{x}", x.ToString()).Replace("{y}", y.ToString());
    }

    public override string ToString()
    {
        return ToString("({x}, {y})");
    }

    public override bool Equals(object obj)
    {
        return obj is Point && this == (Point)obj;
    }

    public override int GetHashCode()
    {
        // Equal points give equal hashes; (1, 2) hashes to 397 ^ 2 = 399.
        return (x * 397) ^ y;
    }

    public static Point operator +(Point a, Point b)
    {
        return new Point(a.x + b.x, a.y + b.y);
    }

    public static Point operator -(Point a, Point b)
    {
        return new Point(a.x - b.x, a.y - b.y);
    }

    public static Point operator *(Point a, int k)
    {
        return new Point(a.x * k, a.y * k);
    }

    public static Point operator *(Point a, float k)
    {
        // Each product is cast to int, which drops the fraction toward zero: (3, -3) * 0.5f gives
        // (1, -1).
        return new Point((int)(a.x * k), (int)(a.y * k));
    }

    public static Point operator /(Point a, int k)
    {
        // Integer division truncates toward zero, and a k of 0 throws DivideByZeroException.
        return new Point(a.x / k, a.y / k);
    }

    public static Point operator /(Point a, float k)
    {
        return new Point((int)(a.x / k), (int)(a.y / k));
    }

    public static bool operator ==(Point a, Point b)
    {
        return a.x == b.x && a.y == b.y;
    }

    public static bool operator !=(Point a, Point b)
    {
        return !(a == b);
    }

    public static implicit operator Point(PointF p)
    {
        // Truncates toward zero, so (2.7, -0.5) becomes (2, 0); a null PointF throws
        // NullReferenceException.
        return new Point((int)p.x, (int)p.y);
    }

    public static explicit operator Point(Vector2 v)
    {
        return new Point((int)v.x, (int)v.y);
    }

    public static implicit operator Vector2(Point p)
    {
        return new Vector2(p.x, p.y);
    }
}
