/*
 * Carries the text, icon, coordinates and colour index that MapFavouritesWindowMediator prepares
 * for one bookmark entry in the list.
 */
using UnityEngine;

namespace Pirates.UI.Views
{
    public class MapFavouritePlaceholderEntity
    {
        public int Index;
        public AsyncSprite Icon;
        public string Title;
        public string CoordsTitle;
        public Point Coords;
        public string Name;
        public string EditButton;
        public string DeleteButton;
        public string MoveButton;
        public string ServerId;
    }
}
