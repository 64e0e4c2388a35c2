/*
 * Holds the window's display strings. The mediator's _windowIOCEntityProp getter fills every
 * property from localization keys, and ShowStart hands the result to the view.
 */
using Common.Utilities;

namespace Pirates.UI.Entity
{
    public class WindowIOCEntity : OverrodeOperator
    {
        public WindowIOCEntity() { }

        public string Title { get; set; }
        public string Materials { get; set; }
        public string Runes { get; set; }
        public string NoMaterials { get; set; }
        public string NoRunes { get; set; }
        public string Rares { get; set; }
        public string Cores { get; set; }
        public string Details { get; set; }
    }
}
