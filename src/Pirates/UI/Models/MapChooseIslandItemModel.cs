/*
 * One selectable entry in the island choice pop-up, with a display name and an integer Type that
 * the strategies compare with the navigator model.
 */
namespace Pirates.UI.Models
{
    public sealed class MapChooseIslandItemModel : Core.Observable
    {
        public readonly string Name;
        public readonly int Type;

        private bool _isSelected;

        public MapChooseIslandItemModel(string name, int type)
        {
            Name = name;
            Type = type;
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // Assigning the current value again raises no change, so observers see only real
                // selection changes.
                if (_isSelected == value)
                {
                    return;
                }

                _isSelected = value;
                SetChanged();
            }
        }
    }
}
