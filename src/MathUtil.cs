/// <summary>
/// Random numbers for generated test data. The integer range includes both ends.
/// </summary>
public static class MathUtil
{
    private static readonly System.Random Generator = new System.Random();

    public static int Random(int min, int max)
    {
        return Generator.Next(min, max + 1);
    }

    public static float Random(float min, float max)
    {
        return min + (float)Generator.NextDouble() * (max - min);
    }

    public static bool RandomBool
    {
        get { return Generator.Next(2) == 0; }
    }

    /// <summary>
    /// 1 or -1.
    /// </summary>
    public static int RandomSign
    {
        get { return RandomBool ? 1 : -1; }
    }
}
