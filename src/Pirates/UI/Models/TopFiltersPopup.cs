/*
 * Observable models for the filter popup: one entry per choice holding its position, display name
 * and selected flag, and a container list of those entries that the popup mediator fills.
 */
using System.Collections.Generic;

namespace Pirates.UI.Models
{
    public sealed class ItemListFilterModel : Core.Observable
    {
        public readonly int Index;
        public readonly string Name;

        public ItemListFilterModel(int index, string name)
        {
            Index = index;
            Name = name;
        }

        public bool IsSelected { get; internal set; }
    }

    public sealed class TopFiltersPopupModel : Core.Observable
    {
        public readonly List<ItemListFilterModel> ScrollViews;

        public TopFiltersPopupModel()
        {
            ScrollViews = new List<ItemListFilterModel>();
        }
    }
}
