/*
 * Display model for an NPC island entry: icon, name and lifetime text, plus NpcInfo, which returns
 * its data typed as MapNpcNavigatorData.
 */
using UnityEngine;
using Map;


namespace Pirates.UI.Models
{
    public sealed class MapNpcNavigatorModel : MapNavigatorModel
    {
        public MapNpcNavigatorModel(MapNpcNavigatorData data) : base(data)
        {}

        public AsyncSprite Icon
        {
            get;
            internal set;
        }

        public string LifeTimeTo
        {
            get;
            internal set;
        }

        public string Name { get; internal set; }

        /// <summary>
        /// The constructor accepts only MapNpcNavigatorData, so the cast in GetInfo matches.
        /// </summary>
        public MapNpcNavigatorData NpcInfo
        {
            get
            {
                return GetInfo<MapNpcNavigatorData>();
            }
        }
    }
}
