/*
 * Keeps two saved building layouts, keyed 1 and 2, in memory and in local storage, along with a
 * per-layout flag saying whether the server has confirmed the stored copy. Init loads both lists
 * and flags from storage once. Local edits and copies overwrite the in-memory list, persist it and
 * clear the flag, while layouts taken from the server set it again. Received server layouts can be
 * filtered of landscape and trash buildings, compared with the local ones, or written over them
 * with any missing starting buildings added as removed. Each entry carries a removed flag, so a
 * layout lists both placed and removed buildings.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Utilities;
using Injection;
using Net;
using Net.Summary;
using Pirates.Records;
using Pirates.Types;
using UnityEngine;

namespace Pirates.Managers
{
    public class PreviewBaseSaveHelper
    {
        /// <summary>
        /// Storage key prefix for a layout's building list; SaveName appends the layout id to it.
        /// </summary>
        public static readonly string BasePrefix = "constructor_base_";
        /// <summary>
        /// Storage key prefix for the per-layout valid flag, combined with the id by LayoutName in
        /// the same way.
        /// </summary>
        public static readonly string LayoutPrefix = "constructor_base_valid_";
        [Inject]
        private DesignData _designData;
        [Inject]
        private ServerRequest _serverRequest;
        [Inject]
        private StorageDataManager _storageDataManager;
        [Inject]
        private BaseConstructorManager _baseConstructorManager;
        /// <summary>
        /// Set by the first Init call so that later calls keep the in-memory state instead of
        /// reloading it from storage.
        /// </summary>
        private bool _initialized;
        /// <summary>
        /// Building lists per layout id; a value can be null when storage held nothing or when a
        /// copied source had no list.
        /// </summary>
        private readonly Dictionary<int, List<BuildingLayoutSummary>> _dictionary = new Dictionary<int, List<BuildingLayoutSummary>>();
        /// <summary>
        /// Per-layout flag: false after a local change is saved, and true once the layout came from
        /// or was acknowledged by the server; a missing entry makes IsLayoutValid false.
        /// </summary>
        private readonly Dictionary<int, bool> _valid = new Dictionary<int, bool>();

        public void Init()
        {
            // Only the first call loads; SaveLayoutsFromServer, Compare and FilterLayout call Init
            // again, and a reload there would discard unsaved in-memory changes.
            if(_initialized){
                return;
            }
            _initialized = true;
            _dictionary.Clear();
            _dictionary.Add(1, 
                _storageDataManager.Get<List<BuildingLayoutSummary>>(SaveName(1)));
            _dictionary.Add(2,
                _storageDataManager.Get<List<BuildingLayoutSummary>>(SaveName(2)));
            _valid.Clear();
            _valid.Add(1, _storageDataManager.Get(LayoutName(1), true));
            _valid.Add(2, _storageDataManager.Get(LayoutName(2), true)); 
        }

        /// <summary>
        /// True only when layouts 1 and 2 both have a flag and both flags are true; Merge uses this
        /// to let server layouts overwrite local ones without asking.
        /// </summary>
        public bool IsLayoutValid
        {
            get {
                if (_valid == null) {
                    return false;
                }
                if (!_valid.ContainsKey(1)
                    || !_valid.ContainsKey(2)) {
                    return false;
                }
                return _valid[1] && _valid[2];
            }
        }

        /// <summary>
        /// Returns the stored list itself, not a copy, so a caller that changes it changes the
        /// in-memory layout; null for an unknown id or an empty slot.
        /// </summary>
        public List<BuildingLayoutSummary> GetBuildings(int baseId)
        {
            List<BuildingLayoutSummary> list = null;
            _dictionary.TryGetValue(baseId, out list);
            return list;
        }

        /// <summary>
        /// Stores the full list, including removed entries, and marks the layout unconfirmed. Only
        /// placed buildings are sent to the server, and nothing is sent while the constructor
        /// manager still reports that layouts must be requested, which leaves the flag false.
        /// </summary>
        public void SaveBuildings(int baseId, List<BuildingLayoutSummary> buildings)
        {
            _dictionary[baseId] = buildings;
            SaveBuildingsToStorage(baseId, buildings);
            SaveValid(baseId, false);
            var list = new List<BuildingLayoutSummary>();
            foreach (var buildingEditSummary in buildings)
            {
                if (!buildingEditSummary.removed)
                {
                    list.Add(buildingEditSummary);
                }
            }
            if (!_baseConstructorManager.NeedRequestLayouts)
            {
                _serverRequest.layoutSave(baseId, list);
            }
        }

        /// <summary>
        /// Null when the layout is unknown or empty, which lets callers tell a missing layout apart
        /// from one with no removed buildings (an empty list).
        /// </summary>
        public List<BuildingLayoutSummary> GetRemovedBuildings(int baseId)
        {
            List<BuildingLayoutSummary> buildings;
            if (!_dictionary.TryGetValue(baseId, out buildings) || buildings == null) {
                return null;
            }
            var removedBuildings = buildings.Where(buildingEditSummary => buildingEditSummary.removed).ToList();
            return removedBuildings;
        }       

        /// <summary>
        /// Placed entries only; null under the same conditions as GetRemovedBuildings.
        /// </summary>
        public List<BuildingLayoutSummary> GetLocationBuildings(int baseId)
        {
            List<BuildingLayoutSummary> buildings;
            if (!_dictionary.TryGetValue(baseId, out buildings) || buildings == null) {
                return null;
            }
            var locationBuildings = buildings.Where(buildingEditSummary => !buildingEditSummary.removed).ToList();
            return locationBuildings;
        }        

        private string SaveName(int baseId)
        {
            return BasePrefix + baseId;
        }

        private string LayoutName(int baseId)
        {
            return LayoutPrefix + baseId;
        }

        /// <summary>
        /// Builds a layout from the starting buildings, skipping landscape and trash, with every
        /// entry placed; CopyLayout uses it when the source id is 0.
        /// </summary>
        private List<BuildingLayoutSummary> CreateInitLayout()
        {
            List<BuildingLayoutSummary> buildings = new List<BuildingLayoutSummary>();
            var initBuildings = _baseConstructorManager.InitBuildings;
            var map = _designData.BuildingRecordMap;
            foreach (var building in initBuildings.Values)
            {
                int type = map.GetBuildingRecord(building.id).type;
                if(type != (int) BuildingType.Landscape && type != (int) BuildingType.Trash){
                    buildings.Add(new BuildingLayoutSummary(building, false));
                }
            }
            return buildings;
        }

        /// <summary>
        /// Source 0 means the current starting buildings; any other source must already be a key,
        /// since the dictionary indexer throws for a missing one. Each entry is rebuilt from its
        /// objectId and a copy of its coords, so the two layouts share no coordinate objects.
        /// </summary>
        public void CopyLayout(int from, int to)
        {
            List<BuildingLayoutSummary> buildings = null;
            if(from == 0){
                buildings = CreateInitLayout();
            }else{
                buildings = _dictionary[from];
            }
            List<BuildingLayoutSummary> copyBuildings = null;
            // A null source list yields a null copy, which is still stored, flagged and reported
            // to the server.
            if(buildings != null){
                copyBuildings = new List<BuildingLayoutSummary>(buildings.Count);
                foreach (var building in buildings)
                {
                    copyBuildings.Add(new BuildingLayoutSummary(building.objectId, building.coords.Copy()));
                }
            }
            _dictionary[to] = copyBuildings;
            SaveBuildingsToStorage(to, copyBuildings);
            // The copy stays unconfirmed until the server answers; the request carries only the
            // two ids, not the buildings.
            SaveValid(to, false);
            _serverRequest.layoutCopy(from, to);
        }

        /// <summary>
        /// For each received layout, replaces the in-memory list, then appends, marked removed,
        /// every starting building other than landscape and trash that the list lacks, so the
        /// layout accounts for all buildings. The received lists are modified in place, stored, and
        /// flagged valid because they came from the server.
        /// </summary>
        public void SaveLayoutsFromServer(LayoutsSummary layouts)
        {
            Init();
            var initBuildings = _baseConstructorManager.InitBuildings;
            foreach (var layout in layouts.layouts)
            {
                if (_dictionary.ContainsKey(layout.id))
                {
                    _dictionary[layout.id] = layout.buildings;
                }else{
                     _dictionary.Add(layout.id, layout.buildings);
                }
                var map = _designData.BuildingRecordMap;
                //NOTE: Проверяю здание в настройках если в сейве их не хватает..
                foreach (var building in initBuildings.Values)
                {
                    int type = map.GetBuildingRecord(building.id).type;
                    if(type != (int) BuildingType.Landscape 
                        && type != (int) BuildingType.Trash 
                        && !Exist(building.objectId, layout.buildings)){
                            layout.buildings.Add(new BuildingLayoutSummary(building, true));
                    }
                }
                SaveBuildingsToStorage(layout.id, layout.buildings);
                SaveValid(layout.id, true);
            }            
        }

        /// <summary>
        /// Storage failures are logged with the stack trace and swallowed, so callers carry on with
        /// the in-memory list already updated.
        /// </summary>
        private void SaveBuildingsToStorage(int baseId, List<BuildingLayoutSummary> buildings)
        {
            try {
                _storageDataManager.Set(SaveName(baseId), buildings);
            }
            catch (System.Exception e) {
                Common.Utilities.Logger.LogError("[PreviewBaseSaveHelper][SaveBuildingsToStorage] save error = " + e.StackTrace);
            }          
        }

        /// <summary>
        /// Id 0 is the live base and has no flag, so it is ignored. If the storage write throws,
        /// the in-memory flag is left unchanged.
        /// </summary>
        public void SaveValid(int baseId, bool valid)
        {
            if(baseId == 0){
                return;
            }
            try {
                _storageDataManager.Set(LayoutName(baseId), valid);
                if (_valid.ContainsKey(baseId)) {
                    _valid[baseId] = valid;
                }else{
                    _valid.Add(baseId, valid);
                }

            }
            catch (System.Exception e) {
                Common.Utilities.Logger.LogError("[PreviewBaseSaveHelper][SaveValid] save error = " + e.StackTrace);
            }           
        }

        /// <summary>
        /// Sends the placed buildings of both layouts; a missing layout is sent as an empty list.
        /// </summary>
        public void SaveLayoutsToServer()
        {
            SaveLayoutToServer(1);
            SaveLayoutToServer(2);
        }

        private void SaveLayoutToServer(int baseId)
        {
            var buildings = GetLocationBuildings(baseId);
            if(buildings == null){
                buildings = new List<BuildingLayoutSummary>();
            }
            _serverRequest.layoutSave(baseId, buildings);
        }

        /// <summary>
        /// Linear search by objectId; SaveLayoutsFromServer calls it once per starting building.
        /// </summary>
        private bool Exist(int objectId, List<BuildingLayoutSummary> buildingLayout)
        {
            foreach (var building in buildingLayout)
            {
                if(building.objectId == objectId){
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when every received layout exists locally and matches it; a single unknown id or
        /// mismatch gives false. Local layouts absent from the summary are not checked.
        /// </summary>
        public bool Compare(LayoutsSummary layouts)
        {
            Init();
            foreach (var layout in layouts.layouts)
            {
                List<BuildingLayoutSummary> serverBuildings;
                if(_dictionary.TryGetValue(layout.id, out serverBuildings)){
                    if(!Compare(serverBuildings, layout.buildings)){
                        return false;
                    }
                }else{
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Removes, in place, entries whose objectId is a starting building of landscape or trash
        /// type; entries whose objectId is not a starting building are kept. Walking backwards
        /// keeps the remaining indices valid after RemoveAt.
        /// </summary>
        public void FilterLayout(LayoutsSummary layouts)
        {
            Init();
            var initBuildings = _baseConstructorManager.InitBuildings;
            var map = _designData.BuildingRecordMap;
            foreach (var layout in layouts.layouts)
            {
                for (int i = layout.buildings.Count - 1; i >= 0 ; i--)
                {
                    BuildingSummary building;
                    if(initBuildings.TryGetValue(layout.buildings[i].objectId, out building)){
                        int type = map.GetBuildingRecord(building.id).type;
                        if(type == (int) BuildingType.Landscape || type == (int) BuildingType.Trash){
                            layout.buildings.RemoveAt(i);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A null local list counts as equal. Otherwise the server list is matched position by
        /// position against the first local entries, which must be placed and have the same
        /// objectId and coords; any local entries beyond that must all be removed. Example: local
        /// [5 placed, 7 placed, 9 removed] against server [5, 7] with equal coords gives true; if 9
        /// were placed, false.
        /// </summary>
        private bool Compare(List<BuildingLayoutSummary> localBuildings, List<BuildingLayoutSummary> serverBuildings)
        {
            try{
                if(localBuildings == null){
                    return true;
                }
                // Both lists are sorted in place, so the stored local list and the received list
                // keep this order afterwards.
                localBuildings.Sort((b1, b2) => Sort(b1, b2));
                serverBuildings.Sort((b1, b2) => Sort(b1, b2));
                int i = 0;
                for (; i < serverBuildings.Count; i++)
                {
                    if(localBuildings[i].objectId != serverBuildings[i].objectId 
                        || localBuildings[i].removed 
                        || localBuildings[i].coords != serverBuildings[i].coords){
                        return false;
                    }
                }
                // Local extras are allowed only as removed entries, which the sort has moved to
                // the end.
                for (; i < localBuildings.Count; i++)
                {
                    if(!localBuildings[i].removed){
                        return false;
                    }
                }
                return true;
            }catch(System.Exception e){
                Common.Utilities.Logger.Log("Error in Compate constructor layouts. Error = " + e.StackTrace);
                return false;
            }
 
        }

        /// <summary>
        /// Orders placed entries before removed ones, then by ascending objectId; returns 0 only
        /// for the same removed state and id.
        /// </summary>
        private int Sort(BuildingLayoutSummary b1, BuildingLayoutSummary b2)
        {
            if(b1.removed && !b2.removed){
                return 1;
            }
            if(!b1.removed && b2.removed){
                return -1;
            }
            if(b2.objectId < b1.objectId){
                return 1;
            }
            if(b2.objectId > b1.objectId){
                return -1;
            }
            return 0;
        }
    }
}
