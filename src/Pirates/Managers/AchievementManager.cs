/*
 * Rebuilds a fixed set of achievement listeners each time a location marked IsSelf is selected.
 * Old listeners are disposed, and new ones are created for hero, knowledge, craft, bastion,
 * resource-building and six unit kinds at levels 1 to 3. Each new listener is injected from that
 * location's injector and then initialized. All of this runs only on Android or in the editor.
 * Reload runs the same handler for the first IsSelf location in the model.
 */
using System.Collections.Generic;
using Injection;
using Locations;
using Managers;
using Records.Initialization;
using UnityEngine;

namespace Pirates.Managers
{
    public class AchievementManager : Manager
    {
        [Inject] private LocationModel _locationModel;
        [Inject] private HeroManager _heroManager;
        [Inject] private AchievementRecordMap _achievementRecordMap;

        /// <summary>
        /// Replaced as a whole on every handled selection.
        /// </summary>
        private List<AchievementListener> _listeners = new List<AchievementListener>();

        protected override void Initialize()
        {
            base.Initialize();

            // On other platforms outside the editor the handler is never subscribed.
            if (Application.platform != RuntimePlatform.Android && Application.isEditor == false) return;

            _locationModel.SelectLocation += SelectLocationHandler;
        }

        public void Reload()
        {
            // The loop returns after the first IsSelf location, so the log line below runs only
            // when none is found.
            var selectLocations = _locationModel.Collection;
            for (var i = 0; i < selectLocations.Length; i++)
            {
                if (selectLocations[i].IsSelf == false)
                    continue;
                SelectLocationHandler(selectLocations[i]);
                return;
            }
            Debug.Log("[AchievementManager] Reload");
        }

        private void SelectLocationHandler(Location location)
        {
            // Checked again because Reload calls this handler directly, not through the
            // subscription.
            if (Application.platform != RuntimePlatform.Android && Application.isEditor == false) return;

            // Null or foreign locations leave the current listeners in place.
            if (location == null || location.IsSelf == false) return;

            // InitListeners replaces the list, so listeners from an earlier selection are
            // disposed, not reinjected.
            InitListeners();
            // Listener dependencies come from the selected location's injector, not the manager's.
            var injector = location.Get<Injector>();

            for (var i = 0; i < _listeners.Count; i++)
            {
                var listener = _listeners[i];
                // Injection must come before Initialize, which reads injected fields such as the
                // record map.
                injector.Inject(listener);

                listener.Location = location;
                listener.Initialize();
            }
        }

        private void InitListeners()
        {
            for (var i = 0; i < _listeners.Count; i++)
            {
                // Each old listener is disposed before the list is cleared, giving it a chance to
                // release what it set up.
                _listeners[i].Dispose();
            }
            _listeners.Clear();

            Debug.Log("[AchievementManager] InitListeners");

            // Three levels per kind; each listener looks up its own record by type and level.
            _listeners.Add(new AchievementHeroListener(1));
            _listeners.Add(new AchievementHeroListener(2));
            _listeners.Add(new AchievementHeroListener(3));

            _listeners.Add(new AchievementKnowledgeListener(1));
            _listeners.Add(new AchievementKnowledgeListener(2));
            _listeners.Add(new AchievementKnowledgeListener(3));

            _listeners.Add(new AchievementCraftListener(1));
            _listeners.Add(new AchievementCraftListener(2));
            _listeners.Add(new AchievementCraftListener(3));

            _listeners.Add(new AchievementBastionListener(1));
            _listeners.Add(new AchievementBastionListener(2));
            _listeners.Add(new AchievementBastionListener(3));

            _listeners.Add(new AchievementResourceBuildingListener(1));
            _listeners.Add(new AchievementResourceBuildingListener(2));
            _listeners.Add(new AchievementResourceBuildingListener(3));

            // Unit listeners also receive the unit id and the matching Train achievement type
            // explicitly.
            _listeners.Add(new AchievementUnitListener(Pirates.Types.UnitId.Fighter, AchievementType.TrainFighter, 1));
            _listeners.Add(new AchievementUnitListener(Pirates.Types.UnitId.Fighter, AchievementType.TrainFighter, 2));
            _listeners.Add(new AchievementUnitListener(Pirates.Types.UnitId.Fighter, AchievementType.TrainFighter, 3));

            _listeners.Add(new AchievementUnitListener(Pirates.Types.UnitId.Shooter, AchievementType.TrainShooter, 1));
            _listeners.Add(new AchievementUnitListener(Pirates.Types.UnitId.Shooter, AchievementType.TrainShooter, 2));
            _listeners.Add(new AchievementUnitListener(Pirates.Types.UnitId.Shooter, AchievementType.TrainShooter, 3));

            _listeners.Add(new AchievementUnitListener(Pirates.Types.UnitId.Berserk, AchievementType.TrainBerserk, 1));
            _listeners.Add(new AchievementUnitListener(Pirates.Types.UnitId.Berserk, AchievementType.TrainBerserk, 2));
            _listeners.Add(new AchievementUnitListener(Pirates.Types.UnitId.Berserk, AchievementType.TrainBerserk, 3));

            _listeners.Add(new AchievementUnitListener(Pirates.Types.UnitId.Destroyer, AchievementType.TrainDestroyer, 1));
            _listeners.Add(new AchievementUnitListener(Pirates.Types.UnitId.Destroyer, AchievementType.TrainDestroyer, 2));
            _listeners.Add(new AchievementUnitListener(Pirates.Types.UnitId.Destroyer, AchievementType.TrainDestroyer, 3));

            _listeners.Add(new AchievementUnitListener(Pirates.Types.UnitId.Fatso, AchievementType.TrainFatso, 1));
            _listeners.Add(new AchievementUnitListener(Pirates.Types.UnitId.Fatso, AchievementType.TrainFatso, 2));
            _listeners.Add(new AchievementUnitListener(Pirates.Types.UnitId.Fatso, AchievementType.TrainFatso, 3));

            _listeners.Add(new AchievementUnitListener(Pirates.Types.UnitId.Scout, AchievementType.TrainScout, 1));
            _listeners.Add(new AchievementUnitListener(Pirates.Types.UnitId.Scout, AchievementType.TrainScout, 2));
            _listeners.Add(new AchievementUnitListener(Pirates.Types.UnitId.Scout, AchievementType.TrainScout, 3));
        }
    }
}
