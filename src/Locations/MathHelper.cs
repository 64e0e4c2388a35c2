/*
 * Numeric helpers for path searching: tolerant rounding of doubles, range and distance tests on
 * integer points, and clamping.
 */
using System;
using Locations;

namespace Locations
{
    namespace PathSearchers
    {
        public class MathHelper
        {
            /// <summary>
            /// Tolerance used to treat a double as zero or as an exact half.
            /// </summary>
            public const double Eps = 0.000000001;

            public static bool IsZero(double value)
            {
                return Math.Abs(value) < Eps;
            }

            public static bool IsInteger(double value)
            {
                return IsZero(value - Round(value));
            }

            public static int Round(double value)
            {
                // Math.Round rounds halves to even by default, so exact halves are nudged up by
                // 0.1 to round up instead: 2.5 becomes 3, not 2. Frac of a negative half is -0.5,
                // so -2.5 takes the first branch and gives -2.
                if (Math.Abs(Frac(value) - 0.5) > Eps)
                {
                    return (int)Math.Round(value);
                }
                return (int)Math.Round(value + 0.1);
            }

            public static int Ceil(double value)
            {
                int LRound = Round(value);
                double LResult = value - LRound;
                // A value within Eps of an integer returns that integer, so 2.0000000001 gives 2.
                if (IsZero(LResult))
                {
                    return LRound;
                }
                // For 2.3, Round gives 2 and the remainder 0.3 adds one, giving 3; for 2.7, Round
                // already gives 3.
                return (LResult < 0) ? LRound : LRound + 1;
            }

            public static int Floor(double value)
            {
                int LRound = Round(value);
                double LResult = value - LRound;
                if (IsZero(LResult))
                {
                    return LRound;
                }
                // For 2.7, Round gives 3 and the remainder -0.3 subtracts one, giving 2.
                return (LResult > 0) ? LRound : LRound - 1;
            }

            ///<summary>Проверяем, лежит ли coords2 не дальше range от coords1</summary>
            public static bool CoordsInRange(Point coords1, Point coords2, int range)
            {
                // Compares squared values, so no square root is taken, and the range is inclusive.
                return Sqr(coords1.x - coords2.x) + Sqr(coords1.y - coords2.y) <= Sqr(range);
            }

            ///<summary>Проверяем, лежит ли расстояние между coords1 и coords2 в диапазоне от minRange до maxRange</summary>
            public static bool CoordsInRange(Point coords1, Point coords2, int minRange, int maxRange)
            {
                return InRange(Sqr(coords1.x - coords2.x) + Sqr(coords1.y - coords2.y),
                    Sqr(minRange), Sqr(maxRange));
            }

            //min и max включительно
            public static bool InRange(int value, int min, int max)
            {
                return (value >= min) && (value <= max);
            }

            public static int Sqr(int value)
            {
                return value * value;
            }

            public static double Sqr(double value)
            {
                return value * value;
            }

            public static double Frac(double value)
            {
                // The cast truncates toward zero, so the result has the sign of value: -2.5 gives
                // -0.5.
                return value - (long)value;
            }
           
            public static int EnsureRange(int value, int min, int max)
            {
                // min must not exceed max; value is then clamped, so 12 clamped into 0 to 7 gives
                // 7.
                MVC.Assert.IsTrue(min <= max, null);
                if (value < min) value = min;
                if (value > max) value = max;
                return value;
            }

            //Проверка лежат ли коордиаты в одной клетке
            public static bool SameSquare(Point coords1, Point coords2)
            {
                // Shifting right by 3 divides by 8 rounding down, also for negatives, so 7 and 8
                // lie in different squares, and so do -1 and 0.
                return (coords1.x >> 3 == coords2.x >> 3) && (coords1.y >> 3 == coords2.y >> 3);
            }

            public static double Clamp(double value)
            {
                // Clamps to the range 0 to 1, both ends included.
                if (value < 0)
                    return 0;
                if (value > 1)
                    return 1;

                return value;
            }
        }
    }
}
