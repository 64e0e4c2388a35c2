using System;

/// <summary>
/// Typed access to the values of an enum.
/// </summary>
public static class EnumUtils
{
    public static T[] GetValues<T>() where T : struct
    {
        return (T[])Enum.GetValues(typeof(T));
    }

    public static int GetCount<T>() where T : struct
    {
        return Enum.GetValues(typeof(T)).Length;
    }
}
