/// <summary>
/// The screen zones of the debug console's secret tap order; UnlockZone.Zones gives each its
/// normalized screen point.
/// </summary>
public enum UnlockZoneType
{
    None = 0,
    TopLeft = 1,
    TopCenter = 2,
    TopRight = 3,
    CenterLeft = 4,
    CenterCenter = 5,
    CenterRight = 6,
    BottomLeft = 7,
    BottomCenter = 8,
    BottomRight = 9
}
