/// <summary>
/// An integer width and height of a grid area, in cells.
/// </summary>
public struct Size
{
    public static readonly Size Zero = new Size(0, 0);

    public int width;
    public int height;

    public Size(int width, int height)
    {
        this.width = width;
        this.height = height;
    }

    /// <summary>
    /// True for a cell inside the area that starts at 0,0.
    /// </summary>
    public bool Contains(Point point)
    {
        return point.x >= 0 && point.y >= 0 && point.x < width && point.y < height;
    }

    public override bool Equals(object obj)
    {
        return obj is Size && this == (Size)obj;
    }

    public override int GetHashCode()
    {
        return (width * 397) ^ height;
    }

    public static bool operator ==(Size a, Size b)
    {
        return a.width == b.width && a.height == b.height;
    }

    public static bool operator !=(Size a, Size b)
    {
        return !(a == b);
    }
}
