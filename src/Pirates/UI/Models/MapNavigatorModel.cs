/*
 * Abstract observable base for one island entry in the navigator list. It holds the raw search
 * data, the marches heading to or from the island, and formatted coords, distance and level text.
 */
using System.Collections.Generic;
using Core;
using Map;

namespace Pirates.UI.Models
{
    public abstract class MapNavigatorModel : Observable
    {
        public readonly MapNavigatorData Info;

        /// <summary>
        /// The constructor leaves this null, yet the mediator's march handlers enumerate it, so it
        /// must be assigned before the model reaches them.
        /// </summary>
        public List<MapNavigatorMarchModel> Marches;

        public MapNavigatorModel(MapNavigatorData data)
        {
            Info = data;
        }

        public string Coords { get; internal set; }

        public string Distance { get; internal set; }

        public string LevelName { get; internal set; }
        /// <summary>
        /// Direct cast of Info: asking for a data type that Info is not throws
        /// InvalidCastException.
        /// </summary>
        public T GetInfo<T>() where T: MapNavigatorData
        {
            return (T) Info;
        }
    }
}
