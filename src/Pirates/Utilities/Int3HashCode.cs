/*
 * Packs small integers into one int by shifting and OR-ing: (1, 2, 3) gives 1<<24 | 2<<16 | 3 =
 * 16908291. The ValueType overloads unbox their arguments, so each must be a boxed int or an
 * int-based enum.
 */
namespace Pirates.Utilities
{
    public static class Int3HashCode
    {
        public static int GetHashCode(int value1, int value2, int value3, HashType type = HashType.Shift)
        {
            return value1 << 24 | value2 << 16 | value3;
        }

        public static int GetHashCode(System.ValueType value1, System.ValueType value2, bool value3)
        {
            return (int)value1 << 24 | (int)value2 << 16 | System.Convert.ToInt32(value3);
        }
    }

	public static class Int2HashCode
	{
		public static int GetHashCode(int value1, int value2)
		{
			return value1 << 16 | value2;
		}

		public static int GetHashCode(System.ValueType value1, System.ValueType value2)
		{
			return (int)value1 << 16 | (int)value2;
		}
	}


}
