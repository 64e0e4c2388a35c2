/*
 * Holds one left-list log row: time, type and package labels plus an integer Id, set through the
 * constructor or through the setters afterwards.
 */
namespace Pirates.UI.Entity
{
    public class LogWindowLeftItemData 
    {
        public LogWindowLeftItemData(string timeLabel, string typeLabel, string packageLabel, int id)
        {
            TimeLabel = timeLabel;
            TypeLabel = typeLabel;
            PackageLabel = packageLabel;
            Id = id;
        }

        /// <summary>
        /// Leaves every label null and Id zero until the setters are used.
        /// </summary>
        public LogWindowLeftItemData()
        {
        }

        public string TimeLabel { get; set; }
        public string TypeLabel { get; set; }
        public string PackageLabel { get; set; }
        public int Id { get; set; }
    }
}
