/*
 * Coordinates the base constructor's layout preview. It owns a save helper holding the stored
 * layouts, an icon helper holding one render texture per layout id (0 for the live base, 1 and 2
 * for saved layouts), and an InitLayouts that arranges buildings in the current location. Init has
 * to run before AllBuildings or CheckExistBuildings are used, since it sets the record map. Server
 * layouts arrive through Parse and are reconciled by Merge, which accepts them, finds them equal,
 * or reports a conflict that KeepHandler or LoadHandler then settles; those paths end in
 * MergeFinish, which retakes all three screenshots.
 */
using System;
using System.Collections.Generic;
using Injection;
using Net;
using Pirates.Managers;
using Net.Summary;
using Pirates.Records;
using UnityEngine;
using Pirates;
using Supports;
using Pirates.Types;

namespace Pirates.Managers
{
    public class PreviewConstructorController : IDisposable
    {
        [Inject]
        private DesignData _designData;
        [Inject]
        private BaseConstructorManager _baseConstructorManager;
        private readonly PreviewBaseSaveHelper _saveHelper = new PreviewBaseSaveHelper();
        private readonly PreviewIconHelper _iconHelper = new PreviewIconHelper();
        private readonly OneListener _startSave = new OneListener();
        private readonly OneListener _endSave = new OneListener();
        private readonly OneListener _startCopy = new OneListener();
        private readonly OneListener _endCopy = new OneListener();
        private readonly OneListener _selectLayout = new OneListener();
        private readonly OneListener _applyLayout = new OneListener();
        /// <summary>
        /// Built in the constructor with a reference back to this controller, through which it
        /// reads stored layouts.
        /// </summary>
        private InitLayouts _initLayouts;
        private bool _saveMode;
        private bool _copyMode;
        /// <summary>
        /// Layout currently shown; 0 means the live base.
        /// </summary>
        private int _editingBaseId;

        /// <summary>
        /// Last summary passed to Parse; while it is null, Merge only refreshes screenshots.
        /// </summary>
        private LayoutsSummary _serverLayoutsSummary;
        /// <summary>
        /// Set when server layouts have been reconciled; Parse clears it so the next Merge checks
        /// again.
        /// </summary>
        private bool _merged;
        private BuildingRecordMap _recordMap;
        /// <summary>
        /// Cache behind AllBuildings; Init clears it so it is rebuilt from the current starting
        /// buildings.
        /// </summary>
        private List<BuildingLayoutSummary> _allBuildings;

        public PreviewConstructorController()
        {
            _initLayouts = new InitLayouts(this);
        }

        /// <summary>
        /// Raised by the EditingBaseId setter when the selected layout actually changes.
        /// </summary>
        public event Action SELECT_LAYOUT
        {
            add { _selectLayout.Add(value); }
            remove { _selectLayout.Remove(value);}
        }

        public event Action START_SAVE
        {
            add { _startSave.Add(value); }
            remove { _startSave.Remove(value);}
        }

        public event Action END_SAVE
        {
            add { _endSave.Add(value); }
            remove { _endSave.Remove(value);}
        }

        public event Action START_COPY
        {
            add { _startCopy.Add(value); }
            remove { _startCopy.Remove(value);}
        }

        public event Action END_COPY
        {
            add { _endCopy.Add(value); }
            remove { _endCopy.Remove(value);}
        }

        public event Action APPLY_LAYOUT
        {
            add { _applyLayout.Add(value); }
            remove { _applyLayout.Remove(value);}
        }

        public PreviewIconHelper IconHelper
        {
            get { return _iconHelper; }
        }

        public int EditingBaseId
        {
            get { return _editingBaseId;}
            // Assigning the current id again raises nothing.
            set
            {
                if(_editingBaseId != value){
                    _editingBaseId = value;
                    _selectLayout.Invoke();
                }
            }
        }

        public bool Merged
        {
            get { return _merged;}
            set{_merged = value;}
        }

        /// <summary>
        /// Starting buildings other than landscape and trash, all marked removed, i.e. a layout
        /// with nothing placed; GetRemovedBuildings falls back to it for a saved layout with no
        /// stored list. Built lazily with the record map set by Init, and the same list instance is
        /// returned on each call.
        /// </summary>
        public List<BuildingLayoutSummary> AllBuildings
        { 
            get{
                if(_allBuildings == null){
                    _allBuildings = new List<BuildingLayoutSummary>();
                    var initBuildings = _baseConstructorManager.InitBuildings;
                    //NOTE: InitBuildings фильтруем по ландшафту и мусору.
                    foreach (var building in initBuildings.Values)
                    {
                        var record = _recordMap.GetBuildingRecord(building.id);
                        if(record.type != (int)BuildingType.Landscape && record.type != (int)BuildingType.Trash){
                            _allBuildings.Add(new BuildingLayoutSummary(building, true));
                        }
                    }
                }
                return _allBuildings;
            }
        }

        public bool SaveMode
        {
            get { return _saveMode; }
        }

        public bool CopyMode
        {
            get { return _copyMode; }
        }

        /// <summary>
        /// Both helpers initialise only once, so a repeated call keeps stored layouts and textures
        /// and only refreshes the record map and drops the AllBuildings cache.
        /// </summary>
        public void Init()
        {
            _saveHelper.Init();
            _iconHelper.Init();
            _recordMap = _designData.BuildingRecordMap;
            _allBuildings = null;
        }

        /// <summary>
        /// Arranges the current location to show the given layout, or the starting buildings for id
        /// 0.
        /// </summary>
        public void SetBuildingsLayouts(int baseId)
        {
            var initBuildings = _baseConstructorManager.InitBuildings;
            _initLayouts.SetBuildingsLayouts(baseId, initBuildings);
        }

        private void MergeHandler()
        {
            InitBuildingsScreenshots();
        }

        /// <summary>
        /// Arranges and photographs each layout in turn; id 0 goes last, so the location is left
        /// showing the starting buildings.
        /// </summary>
        private void InitBuildingsScreenshots()
        {
            var initBuildings = _baseConstructorManager.InitBuildings;
            CreateInitScreenshot(2, initBuildings);
            CreateInitScreenshot(1, initBuildings);
            CreateInitScreenshot(0, initBuildings);
        }

        private void CreateInitScreenshot(int baseId, Dictionary<int, BuildingSummary> initBuildings)
        {
            _initLayouts.SetBuildingsLayouts(baseId, initBuildings);
            _iconHelper.SaveLayouts(baseId);
        }

        /// <summary>
        /// The flag is set before listeners run, so they already see SaveMode true; InvokeEndSave
        /// clears it only after END_SAVE listeners run.
        /// </summary>
        public void InvokeStartSave()
        {
            _saveMode = true;
            _startSave.Invoke();
        }

        public void InvokeEndSave()
        {
            _endSave.Invoke();
            _saveMode = false;
        }

        /// <summary>
        /// Here the flag is set after START_COPY listeners run, so they still see CopyMode false,
        /// while END_COPY listeners still see it true.
        /// </summary>
        public void InvokeStartCopy()
        {
            _startCopy.Invoke();
            _copyMode = true;
        }

        public void InvokeEndCopy()
        {
            _endCopy.Invoke();
            _copyMode = false;
        }

        public void InvokeApply()
        {
            _applyLayout.Invoke();
        }

        public RenderTexture GetRenderTexture(int baseId)
        {
            return _iconHelper.GetRenderTexture(baseId);
        }

        public List<BuildingLayoutSummary> GetBuildings(int baseId)
        {
            return _saveHelper.GetBuildings(baseId);
        }

        /// <summary>
        /// Builds a full layout: each removed building marked removed, then each existing location
        /// building other than landscape and trash with a copy of its position. The save helper
        /// stores and sends it, and the icon for baseId is retaken from what the location shows
        /// now.
        /// </summary>
        public void SaveBuildings(int baseId, IEnumerable<Locations.LocationBuilding> locationBuildings, BuildingSummary[] removedBuildings)
        {
            var buildings = new List<BuildingLayoutSummary>();
            foreach (BuildingSummary buildingSummary in removedBuildings)
            {
                buildings.Add(new BuildingLayoutSummary(buildingSummary, true));
            }

            foreach (var building in locationBuildings)
            {
                if (building && building.Type != (int)BuildingType.Landscape && building.Type != (int)BuildingType.Trash)
                {
                    buildings.Add(new BuildingLayoutSummary(building.Id, building.Position.Copy()));
                }
            }
            _saveHelper.SaveBuildings(baseId, buildings);
            _iconHelper.SaveLayouts(baseId);
        }

        public void SaveBuildings(int baseId,List<BuildingLayoutSummary> buildings)
        {
            _saveHelper.SaveBuildings(baseId, buildings);
            _iconHelper.SaveLayouts(baseId);
        }

        /// <summary>
        /// Copying into 0 changes only the icon, since the live base has no stored layout;
        /// afterwards the target's icon shares the source's texture.
        /// </summary>
        public void CopyLayout(int from, int to)
        {
            if(to != 0){
                _saveHelper.CopyLayout(from, to);
            }
            _iconHelper.CopyLayout(from, to);            
        }

        /// <summary>
        /// For a saved layout with no stored list, every starting building is reported removed
        /// through AllBuildings; for id 0 the result may stay null.
        /// </summary>
        public List<BuildingLayoutSummary> GetRemovedBuildings(int baseId)
        {
            var builds = _saveHelper.GetRemovedBuildings(baseId);
            if(baseId != 0 && builds == null){
                builds = AllBuildings;
            }
            return builds;
        }        

        public List<BuildingLayoutSummary> GetLocationBuildings(int baseId)
        {
            return _saveHelper.GetLocationBuildings(baseId);
        }

        /// <summary>
        /// Ends any active save or copy mode so that END listeners run before disposal.
        /// </summary>
        public void Dispose()
        {
            if(_saveMode){
                InvokeEndSave();
            }
            if(_copyMode){
                InvokeEndCopy();
            }
            _saveMode = false;
        }

        public bool IsAvailableApply
        {
            get
            {
                // Apply is possible only when a list exists and nothing in it is removed; a null
                // result, as for id 0 without a stored list, makes it unavailable.
                var list = GetRemovedBuildings(_editingBaseId);
                return list != null && list.Count == 0;
            }
        }

        /// <summary>
        /// Returns true only for a conflict: local layouts not all confirmed and different from the
        /// server's, so the caller must choose KeepHandler or LoadHandler. Server layouts are first
        /// stripped of landscape and trash. If both local layouts are confirmed, the server version
        /// is stored directly; if they compare equal, the merge finishes without writing anything.
        /// </summary>
        public bool Merge()
        {
            if (_merged || _serverLayoutsSummary == null) {
                InitBuildingsScreenshots();
                return false;
            }
            _saveHelper.FilterLayout(_serverLayoutsSummary);
            if(_saveHelper.IsLayoutValid){
                _saveHelper.SaveLayoutsFromServer(_serverLayoutsSummary);
                MergeFinish();
                return false;
            }
            if (_saveHelper.Compare(_serverLayoutsSummary)) {
                MergeFinish();
            } else {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Stores the summary and reopens merging; nothing is applied until Merge, KeepHandler or
        /// LoadHandler runs.
        /// </summary>
        public void Parse(LayoutsSummary layouts)
        {
            _serverLayoutsSummary = layouts;
            _merged = false;
        }

        /// <summary>
        /// A server acknowledgement marks the saved layout as confirmed; CopiedLayout does the same
        /// for a copy's target.
        /// </summary>
        public void SavedLayout(LayoutSavedSummary summary)
        {
            _saveHelper.SaveValid(summary.id, true);
        }

        public void CopiedLayout(LayoutCopiedSummary summary)
        {
            _saveHelper.SaveValid(summary.to, true);
        }

        /// <summary>
        /// Settles a conflict in favour of the local layouts by sending both; their flags stay as
        /// they are until SavedLayout arrives.
        /// </summary>
        public void KeepHandler()
        {
            _saveHelper.SaveLayoutsToServer();
            MergeFinish();
        }

        /// <summary>
        /// Settles a conflict in favour of the server, overwriting local layouts and marking them
        /// confirmed.
        /// </summary>
        public void LoadHandler()
        {
            _saveHelper.SaveLayoutsFromServer(_serverLayoutsSummary);
            MergeFinish();
        }

        private void MergeFinish()
        {
            _merged = true;
            InitBuildingsScreenshots();
        }

        /// <summary>
        /// Brings layouts 1 and 2 in line with the given starting buildings: each one other than
        /// landscape or trash that a layout lacks is appended as removed. The stored list is
        /// changed in place and not written to storage here.
        /// </summary>
        public void CheckExistBuildings(Dictionary<int, BuildingSummary> initBuildings)
        {
            CheckExistBuildings(1, initBuildings);
            CheckExistBuildings(2, initBuildings);
        }

        private void CheckExistBuildings(int baseId,  Dictionary<int, BuildingSummary> initBuildings)
        {
            List<BuildingLayoutSummary> buildingList = _saveHelper.GetBuildings(baseId);
            if (buildingList == null)
            {
                return;
            }
            // Dictionary.Add throws on a repeated objectId, so each building may appear only once
            // in a layout.
            var layoutBuildings = new Dictionary<int, BuildingLayoutSummary>(buildingList.Count);
            foreach (var building in buildingList)
            {
                layoutBuildings.Add(building.objectId, building);
            }
            foreach (var summary in initBuildings.Values)
            {
                var record = _recordMap.GetBuildingRecord(summary.id);
                if(record.type != (int)BuildingType.Landscape 
                   && record.type != (int)BuildingType.Trash
                   && !layoutBuildings.ContainsKey(summary.objectId)){
                    buildingList.Add(new BuildingLayoutSummary(summary ,true));
                }                
            }
            // Iterates the dictionary built above rather than buildingList, so removing from
            // buildingList inside the loop does not disturb the enumeration.
            foreach (var summary in layoutBuildings.Values)
            {
                BuildingSummary building;
                if(initBuildings.TryGetValue(summary.objectId, out building)){
                    var record = _recordMap.GetBuildingRecord(building.id);
                    if(record.type == (int) BuildingType.Decoration && !initBuildings.ContainsKey(summary.objectId)){
                        buildingList.Remove(summary);
                    }
                }
            }
        }
    }
}
