/*
 * Eight integer codes numbered 0 through 7 with no gaps, declared const so they can serve as
 * switch case labels.
 */
namespace Types
{
    public class PaymentType
    {
        public const int DEVELOPER = 0;
        public const int VK = 1;
        public const int OK = 2;
        public const int FB = 3;
        public const int MM = 4;
        public const int Android = 5;
        public const int QZone = 6;
        public const int Apple = 7;
    }
}
