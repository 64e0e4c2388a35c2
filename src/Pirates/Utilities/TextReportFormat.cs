/*
 * Builds rich-text strings for unit-loss reports. The lost count is coloured red and a name
 * orange, and -1 stands for an unknown count, shown as "???".
 */
namespace Pirates.Utilities
{
    public class TextReportFormat
    {
        public static string UnitsLossesInfoFormat(int lost, int total, bool whithWhite = true)
        {
            string lostText;
            string totalText;
            if (whithWhite)
            {
                // whithWhite chooses full space-grouped digits; otherwise counts are shortened to
                // K/M/B. For example, lost 5 and total -1 give "<color=#e73434>5</color>/???".
                lostText = lost == -1 ? "???" : PriceFormat.FormatWhite(lost);
                totalText = total == -1 ? "???" : PriceFormat.FormatWhite(total);
            }
            else
            {
                lostText = lost == -1 ? "???" : PriceFormat.Format(lost);
                totalText = total == -1 ? "???" : PriceFormat.Format(total);
            }
            
            return string.Format("<color=#e73434>{0}</color>/{1}", lostText, totalText);
        }

        public static string NameAndLossesFormat(string name, string unitsValueWide)
        {
            return string.Format("<color=#ffb837ff>{0}</color>\n{1}", name, unitsValueWide);
        }
        
    }
}
