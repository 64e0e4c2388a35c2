/*
 * Display data for one event row, filled through EventsWindowLogic from an EventItemData. The
 * setters are internal, so it is read-only outside the assembly.
 */
namespace Pirates.UI.Models {
    using Core;
    using Managers;
    using UnityEngine;

    public sealed class EventItemModel : Observable {
        public EventItemData Info { get; internal set; }
        public string Name { get; internal set; }
        public string Description { get; internal set; }
        public string Description1 { get; internal set; }
        public AsyncSprite Icon { get; internal set; }
        public AsyncSprite BackIcon { get; internal set; }
        public string LabelRemainingTime { get; internal set; }
        public string Value { get; internal set; }
        /// <summary>
        /// Monster selects the monster info window when the row is clicked.
        /// </summary>
        public EventItemType Type { get; internal set; }
        public string ActionName { get; internal set; }
    }
}
