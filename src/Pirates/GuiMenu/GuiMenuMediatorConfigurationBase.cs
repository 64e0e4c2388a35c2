/*
 * Registers which GUI-menu buttons appear for which buildings and game states, using
 * GuiMenuMediatorManager to store the mappings. The subclass's Config is run once, the first time
 * the location model selects a location. Config fills the manager through the two Map overloads.
 */
using System.Collections.ObjectModel;
using Locations;
using MVC;
using MVC.Initializations;
using Pirates.Managers;
using Pirates.Records;
using Pirates.UI.Mediators;
using Pirates.UI.Views;
using Pirates.Types;
using UnityEngine;
namespace Pirates.GuiMenu {
    public abstract class GuiMenuMediatorConfigurationBase : IInitialize {
        [Injection.Inject]
        private GuiMenuMediatorManager _mediatorManager;
        [Injection.Inject]
        private BuildingRecordMap _buildingRecord;
        [Injection.Inject]
        private LocationModel _locationModel;
        /// <summary>
        /// The handler removes itself on the first SelectLocation event, so Config runs only once
        /// even if more locations are selected later.
        /// </summary>
        protected override void Initialize() {
            _locationModel.SelectLocation += LocationModelOnSelectLocation;
        }
        void LocationModelOnSelectLocation(Location location) {
            _locationModel.SelectLocation -= LocationModelOnSelectLocation;
            Config();
        }
        /// <summary>
        /// If no states are given, the button is mapped for GameState.ALL, so it shows in every
        /// state.
        /// </summary>
        public void Map<TMediator, TTarget>(string prefabPath, int buildingId, params State[] states)
            where TMediator : class, IGuiMenuMediator<TTarget>
            where TTarget : MonoBehaviour {
            if(states == null || states.Length == 0) {
                states = new State[] {
                    GameState.ALL
                };
            }
            _mediatorManager.Map<TMediator, TTarget>(prefabPath, buildingId, states);
        }
        /// <summary>
        /// Maps the same button to every building record under the type. The BuildingType is cast
        /// to ParentType, so a type with three records produces three per-id mappings.
        /// </summary>
        public void Map<TMediator, TTarget>(string prefabPath, BuildingType buildingType, params State[] states)
            where TMediator : class, IGuiMenuMediator<TTarget>
            where TTarget : MonoBehaviour {
            ReadOnlyCollection<BuildingRecord> list = _buildingRecord.GetBuildingRecords((ParentType)buildingType);
            foreach(BuildingRecord record in list) {
                Map<TMediator, TTarget>(prefabPath, record.id, states);
            }
        }
        /// <summary>
        /// Drops every building-to-button dependency held by the manager. Buttons then stay hidden
        /// until Map is called again.
        /// </summary>
        public void Clear() {
            _mediatorManager.ClearDependencies();
        }
        public abstract void Config();

        public override void Dispose() { }
    }
}
