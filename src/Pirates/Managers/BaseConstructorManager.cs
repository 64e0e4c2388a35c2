using System.Collections.Generic;
using Injection;
using Locations;
using Net;
using Net.Summary;
using Pirates.Records;

namespace Pirates.Managers
{
    /// <summary>
    /// The base constructor's data: the saved layouts of the player's bases, asked from the
    /// server once per session, and the buildings of the player's own base they are made of.
    /// </summary>
    public class BaseConstructorManager
    {
        [Inject]
        private ServerRequest _serverRequest;

        [Inject]
        private LocationModel _locationModel;

        private readonly Dictionary<int, List<BuildingLayoutSummary>> _layouts = new Dictionary<int, List<BuildingLayoutSummary>>();

        public BaseConstructorManager()
        {
            NeedRequestLayouts = true;
        }

        /// <summary>
        /// True until the server has sent the layouts.
        /// </summary>
        public bool NeedRequestLayouts { get; private set; }

        public bool IsRemoveModeSelected { get; set; }

        /// <summary>
        /// The buildings of the player's own base by object id.
        /// </summary>
        public Dictionary<int, BuildingSummary> InitBuildings
        {
            get
            {
                var result = new Dictionary<int, BuildingSummary>();
                var user = _locationModel.User;
                if (user != null && user.LocationInfo != null && user.LocationInfo.buildings != null)
                {
                    foreach (var building in user.LocationInfo.buildings)
                    {
                        result[building.objectId] = building;
                    }
                }
                return result;
            }
        }

        private List<BuildingLayoutSummary> GetLayout(int baseId)
        {
            List<BuildingLayoutSummary> layout;
            _layouts.TryGetValue(baseId, out layout);
            return layout;
        }

        /// <summary>
        /// The player's buildings of one kind and level.
        /// </summary>
        public List<BuildingSummary> GetBuildingsById(int buildingId, int level)
        {
            var result = new List<BuildingSummary>();
            foreach (var building in InitBuildings.Values)
            {
                if (building.id == buildingId && building.level == level)
                {
                    result.Add(building);
                }
            }
            return result;
        }

        public void Connected()
        {
            if (NeedRequestLayouts)
            {
                _serverRequest.layoutsGet();
            }
        }

        public void Parse(LayoutsSummary summary)
        {
            NeedRequestLayouts = false;
            _layouts.Clear();
            if (summary.layouts == null)
            {
                return;
            }

            foreach (var layout in summary.layouts)
            {
                _layouts[layout.id] = layout.buildings;
            }
        }

        public void CopiedLayout(LayoutCopiedSummary summary)
        {
            var from = GetLayout(summary.from);
            _layouts[summary.to] = from == null ? null : new List<BuildingLayoutSummary>(from);
        }

        /// <summary>
        /// The server has stored a layout the client sent; the client already holds it.
        /// </summary>
        public void SavedLayout(LayoutSavedSummary summary)
        {
        }
    }
}
