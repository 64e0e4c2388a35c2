namespace Pirates.Managers.Actions
{
    /// <summary>
    /// What ActionSpendResource spends, the texts it asks with and the windows it returns to.
    /// </summary>
    public class ActionSpendData
    {
        public int ResourceId;
        public int ResourceCount;
        public WindowId WindowId;
        public WindowData WindowData;
        public WindowId PopupId;
        public WindowData PopupData;
        public string TitleKey;
        public string DescKey;
    }
}
