/*
 * Display model for a resource deposit entry in the map navigator. It adds icons, names, owner
 * display fields and the resources-left text to the base island fields. Its data is typed through
 * DepositInfo.
 */
using UnityEngine;
using Map;

namespace Pirates.UI.Models
{
    public sealed class MapDepositNavigatorModel : MapNavigatorModel
    {
        public MapDepositNavigatorModel(MapDepositNavigatorData data) : base(data)
        {}

        /// <summary>
        /// All display fields have internal setters, so only code in the same assembly fills them.
        /// </summary>
        public AsyncSprite Icon { get; internal set; }

        public string ResourcesLeft { get; internal set; }

        public AsyncSprite OwnerIcon { get; internal set; }

        public bool IsContainsOwner { get; internal set; }

        public Color OwnerColorName { get; internal set; }

        public string Name { get; internal set; }

        public AsyncSprite ResourceIcon { get; internal set; }

        public string ResourceName { get; internal set; }

        public bool IsInTheSameClan { get; internal set; }

        /// <summary>
        /// A typed view of Info. The constructor accepts only MapDepositNavigatorData, so the cast
        /// in GetInfo matches.
        /// </summary>
        public MapDepositNavigatorData DepositInfo
        {
            get
            {
                return GetInfo<MapDepositNavigatorData>();
            }
        }
    }
}
