/*
 * Settable window data for a buy popup: title and description keys, an icon, integer object and
 * action types, a value, and completion and cancel callbacks.
 */
using System;

namespace Pirates.UI.WindowsData
{
    public class BuyPopupWindowData : Managers.WindowData, IBuyPopupWindowData
    {
        public string TitleKey { get; set; }
        public string DescriptionKey { get; set; }
        public string Icon { get; set; }
        public int GameObjectType { get; set; }
        public int GameActionType { get; set; }
        public int Value { get; set; }

        public Action OnComplete { get; set; }
        public Action OnCancel { get; set; }
    }
}
