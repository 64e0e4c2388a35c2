namespace Pirates.UI.Mediators
{
    /// <summary>
    /// General (clan) quest tab: type 1, so its refresh item key is 2.
    /// </summary>
    public class QuestGeneralTabBaseMediator : QuestTabBaseMediator
    {
        public override int QuestType
        {
            get { return 1; }
        }
    }
}
