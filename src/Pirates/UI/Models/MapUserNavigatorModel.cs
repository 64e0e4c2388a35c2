/*
 * Display model for another player's island entry, holding avatar and base icons, name colour and
 * a same-clan flag. UserInfo returns its data typed as MapUserNavigatorData.
 */
using UnityEngine;
using Map;

namespace Pirates.UI.Models
{
    public sealed class MapUserNavigatorModel : MapNavigatorModel
    {
        public MapUserNavigatorModel(MapUserNavigatorData data) : base(data)
        {}

        public AsyncSprite Icon
        {
            get;
            internal set;
        }

        public Color ColorName
        {
            get;
            internal set;
        }

        public AsyncSprite BaseIcon { get; internal set; }

        public bool IsInSameClan { get; internal set; }

        /// <summary>
        /// The mediator reads id, coords, server id and shield state from here. The constructor
        /// accepts only MapUserNavigatorData, so the cast matches.
        /// </summary>
        public MapUserNavigatorData UserInfo
        {
            get
            {
                return GetInfo<MapUserNavigatorData>();
            }
        }
    }
}
