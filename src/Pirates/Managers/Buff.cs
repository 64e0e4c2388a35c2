using Pirates.Records;
using Pirates.Types;

namespace Pirates.Managers
{
    // ________________________________________  ENUM  ________________________________________
    public enum BuffMathType
    {
        NONE,          // Null node
        VALUE,         // Значение x + y
        /// <summary>
        /// Example: x = 200 and y = 10 give 200 + 20 = 220.
        /// </summary>
        PERCENT,       // Процент x + x * (y / 100)
        /// <summary>
        /// Example: x = 200, y1 = 10 and y2 = 5 give 200 + 20 + 10 = 230; the percents add, they do
        /// not compound.
        /// </summary>
        MULT_PERCENT,  // Несколько процентов x + x * (y1 / 100) + x * (y2/ 100) + ... + x * (yn/ 100)
    }

    public interface IBuffMatch
    {
        bool Match(BuffRecord record);
        bool Instant { get; }
    }

    // ________________________________________  STRUCT  ________________________________________
    public struct BuffResult
    {
        public float   Value;              // Значение после Buff
        public float   ValueWithBuff;      // Сумма 
        public BuffType BuffType;
        public float   Buff;               // Значение бафа
    }

    public struct BuffOnlyResult
    {
        public BuffType BuffType;
        public BuffMathType BuffMathType;
        public float   Buff; 
    }
}
