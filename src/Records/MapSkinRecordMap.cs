/*
 * Defines location skin records and a map that resolves a skin either by explicit id or by level,
 * through a per-level table of skin ids. Parse copies both arrays into its lists and replaces
 * their earlier contents.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Records 
{
    public class MapLocationSkinRecord
    {
        public int id;
        public string icon;
        public string prefab;
    }
    
    public class MapLocationSkinsRecordMap 
    {
        private readonly List<MapLocationSkinRecord> _skins = new List<MapLocationSkinRecord>();
        private readonly List<int> _skinsPerLevel = new List<int>();

        public MapLocationSkinsRecordMap()
        {
        }

        public void Parse(MapLocationSkinRecord[] skins, int[] skinsPerLevel)
        {
            _skins.Clear();
            if (skins != null)
                _skins.AddRange(skins);

            _skinsPerLevel.Clear();
            if (skinsPerLevel != null)
                _skinsPerLevel.AddRange(skinsPerLevel);
        }

        /// <summary>
        /// Level indexes the skin id table: with table [4, 7], level 1 looks up skin 7 and level 2
        /// gives null.
        /// </summary>
        public MapLocationSkinRecord GetByLevel(int level)
        {
            if (level >= 0 && level < _skinsPerLevel.Count)
                return GetById(_skinsPerLevel[level]);
            return null;
        }

        public MapLocationSkinRecord GetById(int id)
        {
            // Returns the first skin with the id, or null.
            return _skins.Find(s => s.id == id);
        }

        /// <summary>
        /// A positive skinId wins. Zero or below falls back to commandCenterLevel.
        /// </summary>
        public MapLocationSkinRecord Get(int skinId, int commandCenterLevel)
        {
            if (skinId > 0)
                return GetById(skinId);
            return GetByLevel(commandCenterLevel);
        }
    }
}
