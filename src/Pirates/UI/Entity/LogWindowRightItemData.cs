/*
 * Holds one right-list log row: type, key and value labels plus an integer Id, set through the
 * constructor or later.
 */
namespace Pirates.UI.Entity
{
    public class LogWindowRightItemData 
    {
        public LogWindowRightItemData()
        {

        }

        /// <summary>
        /// Arguments arrive in type, key, value order. The assignments below run in a different
        /// order, which does not change the result.
        /// </summary>
        public LogWindowRightItemData(string typeLabel, string keyLabel, string valueLabel, int id)
        {
            KeyLabel = keyLabel;
            TypeLabel = typeLabel;
            ValueLabel = valueLabel;
            Id = id;
        }

        public string TypeLabel { get; set; }
        public string KeyLabel { get; set; }
        public string ValueLabel { get; set; }
        public int Id { get; set; }
    }
}
