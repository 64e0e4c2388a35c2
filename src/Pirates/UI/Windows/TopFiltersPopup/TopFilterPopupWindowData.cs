/*
 * Carries the popup's title, choices and starting choice in and the final choice out: the mediator
 * overwrites Index when a choice is made, and FireComplete passes the current Index to
 * CompleteAction.
 */
using Pirates.Managers;

namespace Pirates.UI.Windows.TopFiltersPopup
{
    public sealed class TopFilterPopupWindowData : WindowData
    {
        public readonly System.Action<int> CompleteAction;
        public readonly string[] Values;
        public readonly string Title;
        public int Index;

        public TopFilterPopupWindowData(string title, int index, string[] values, System.Action<int> completeAction)
        {
            Title = title;
            Index = index;
            Values = values;
            CompleteAction = completeAction;
        }

        public void FireComplete()
        {
            CompleteAction.SafeInvoke(Index);
        }
    }
}
