/*
 * Holds the current building selection on a location: one target plus an optional group
 * collection. Select first offers listeners a cancellable BEGAN_SELECT event. It then clears the
 * old selection (raising UNSELECT), marks the new buildings with SelectComponent, updates the
 * arrow and defence circle, raises SELECT, and plays a sound chosen by building kind. SaveState
 * stores the selection as building Ids, and RestoreAndSelectState resolves them back through the
 * building manager. Building removal and location deactivation clear the selection and prune or
 * drop the saved Ids; Select and Unselect do nothing before Initialize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Injection;
using Locations.Components;
using Pirates.Managers;
using Pirates.Types;
using UnityEngine;

namespace Locations.Managers
{
    public class LocationSelectManager : LocationManager
    {
        /// <summary>
        /// Passed to BEGAN_SELECT listeners before any state changes. A listener calling Cancel
        /// makes Select return at once, so no selection change and no sound.
        /// </summary>
        public class BeganSelectEvent
        {
            public BeganSelectEvent(LocationBuilding target, LocationBuilding[] collection)
            {
                Target = target;
                Collection = collection;
            }

            public LocationBuilding Target { get; private set; }
            public LocationBuilding[] Collection { get; private set; }
            public bool Canceled { get; private set; }

            public void Cancel()
            {
                Canceled = true;
            }
        }

        /// <summary>
        /// Holds building Ids that RestoreAndSelectState looks up through the building manager.
        /// RemoveFromState prunes Ids of buildings removed in the meantime.
        /// </summary>
        private class SaveStateEntity
        {
            public int targetObjectId;
            public int[] collectionObjectId;
        }

        public delegate void BuildingSelect(LocationBuilding target, LocationBuilding[] collection, Location location);

        private readonly OneListener<BeganSelectEvent> _beganSelect = new OneListener<BeganSelectEvent>();
        private readonly InvokerOneListener<BuildingSelect> _select = new InvokerOneListener<BuildingSelect>();
        private readonly InvokerOneListener<BuildingSelect> _unselect = new InvokerOneListener<BuildingSelect>();

        [SerializeField]
        private SelectArrowComponent _selectArrowComponent;

        [SerializeField]
        private DefenceCircleComponent _defeceCircleComponent;

        [Inject]
        private LocationBuildingManager _buildingManager;

        [Inject]
        private AudioManager _audioManager;

        private SaveStateEntity _saveState;

        public event Action<BeganSelectEvent> BEGAN_SELECT
        {
            add { _beganSelect.Add(value); }
            remove { _beganSelect.Remove(value); }
        }

        public event BuildingSelect SELECT
        {
            add { _select.Add(value); }
            remove { _select.Remove(value); }
        }

        public event BuildingSelect UNSELECT
        {
            add { _unselect.Add(value); }
            remove { _unselect.Remove(value); }
        }

        protected override void Initialize()
        {
            _buildingManager.REMOVE += RemoveBuildingHandler;
            _buildingManager.REMOVE_ALL += RemoveAllBuildingHandler;

            Location.ACTIVE += LocationOnActive;
        }

        private void LocationOnActive()
        {
            // Runs on every ACTIVE change, but only deactivation clears the selection. Unselect's
            // default resetState also discards any saved snapshot.
            if (!Location.Active)
            {
                Unselect();
            }
        }

        private LocationBuilding _target;

        public LocationBuilding Target
        {
            get { return _target; }
        }

        private LocationBuilding[] _collection;

        public LocationBuilding[] Collection
        {
            get { return _collection; }
        }

        /// <summary>
        /// Passing false keeps the saved snapshot, so a later RestoreAndSelectState can still bring
        /// the selection back.
        /// </summary>
        public void Unselect(bool resetState = true)
        {
            if (!Initialized)
            {
                return;
            }

            if (resetState)
            {
                ResetState();
            }

            // UNSELECT is raised only when there was a target. The arrow and circle are then
            // cleared even if nothing was selected.
            UnselectTargets(true);

            if (_selectArrowComponent != null)
            {
                _selectArrowComponent.Unselect();
            }

            if (_defeceCircleComponent)
            {
                _defeceCircleComponent.SetActiveDefenceCircle(null, false);
            }
        }

        public void Select(LocationBuilding target, LocationBuilding[] collection = null)
        {
            if (!Initialized)
            {
                return;
            }


            // && binds tighter than ||, so a new selection runs when the target differs, or when a
            // non-null collection differs by CheckCollection. Re-selecting the current target with
            // a null collection skips this block and only replays the sound below.
            if (_target != target || collection != null && CheckCollection(collection))
            {
                var beganSelectEvent = new BeganSelectEvent(target, collection);
                _beganSelect.Invoke(beganSelectEvent);
                if (beganSelectEvent.Canceled)
                {
                    return;
                }

                // Must come before the assignments below, because UnselectTargets nulls both
                // _target and _collection.
                UnselectTargets(true);

                _target = target;
                _collection = collection;

                if (_collection != null)
                {
                    // Collection members get the selection mark without UI. The target, which may
                    // also be a member, is marked afterwards with UI.
                    foreach (var building in _collection)
                    {
                        SetSelectComponent(building, false);
                    }
                }

                if (_selectArrowComponent != null)
                {
                    // A collection takes precedence. A lone target gets the arrow unless it is
                    // Landscape or Trash; otherwise the arrow is hidden. For example, selecting
                    // one Trash building with no collection calls Unselect on the arrow.
                    if (collection != null)
                    {
                        _selectArrowComponent.Validate(collection);
                    }
                    else if (target != null && target.Type != BuildingType.Landscape && target.Type != BuildingType.Trash)
                    {
                        _selectArrowComponent.Validate(target);
                    }
                    else
                    {
                        _selectArrowComponent.Unselect();
                    }
                }

                if (_defeceCircleComponent)
                {
                    // The circle is switched off first and then set for the new target, which may
                    // be null here.
                    _defeceCircleComponent.SetActiveDefenceCircle(null, false);
                    _defeceCircleComponent.SetActiveDefenceCircle(target, true);
                }

                // SetSelectComponent dereferences its argument, so it runs only for a non-null
                // target.
                if (_target != null)
                {
                    SetSelectComponent(_target);
                }


                OnSelect(target, collection, Location);
            }

            // Runs even when the block above was skipped, so re-selecting the current target still
            // plays a sound. Obstacles, trash and decorations use fixed clip names; any other
            // building appends its BuildingId, e.g. id 12 gives "sound_building_selected_12".
            if (_target)
            {
                if (_target.BuildingType == Locations.Battle.TBuildingType.btObstacle)
                {
                    _audioManager.Play("sound_building_selected", Pirates.Managers.AudioClipChannel.Sound);
                }
                else if (_target.BuildingType == Locations.Battle.TBuildingType.btTrash)
                {
                    _audioManager.Play("sound_building_selected_33", Pirates.Managers.AudioClipChannel.Sound);
                }
                else if (_target.BuildingType == Locations.Battle.TBuildingType.btDecoration)
                {
                    _audioManager.Play("sound_building_selected_decor", Pirates.Managers.AudioClipChannel.Sound);
                }
                else
                {
                    _audioManager.Play("sound_building_selected_" + _target.BuildingId, Pirates.Managers.AudioClipChannel.Sound);
                }
            }
        }

        public bool IsSelected(LocationBuilding target)
        {
            // True for the target or any collection member. When nothing is targeted, a null
            // argument also matches.
            return _target == target || _collection != null && _collection.Contains(target);
        }

        public override void Dispose()
        {
            // The fields are cleared directly rather than through UnselectTargets, so disposing
            // raises no UNSELECT event.
            ResetState();
            Location.ACTIVE -= LocationOnActive;

            _selectArrowComponent.Dispose();
            _target = null;
            _collection = null;
            _beganSelect.RemoveAll();
            _selectArrowComponent.Unselect();
            base.Dispose();
        }

        public void SaveState()
        {
            // Any older snapshot is dropped first. With no current target, no snapshot remains at
            // all.
            ResetState();
            if (_target != null)
            {
                // Collection Ids are kept in collection order.
                _saveState = new SaveStateEntity()
                {
                    targetObjectId = _target.Id,
                    collectionObjectId = _collection != null ? _collection.Select(b => b.Id).ToArray() : null,
                };
            }
        }

        public void RestoreAndSelectState()
        {
            if (_saveState != null)
            {
                var target = _buildingManager.Get(_saveState.targetObjectId);
                LocationBuilding[] col = null;
                if (_saveState.collectionObjectId != null)
                {
                    // The list is borrowed from ListPool and returned after copying. An empty
                    // lookup leaves col null rather than an empty array, so Select treats the
                    // restore as a single-target selection.
                    var foundBuildings = _buildingManager.GetList(ListPool<LocationBuilding>.Pop(), _saveState.collectionObjectId);
                    if (foundBuildings.Count != 0)
                    {
                        col = foundBuildings.ToArray();
                    }

                    ListPool.Push(foundBuildings);
                }

                // The snapshot is consumed before selecting, so it restores at most once.
                ResetState();
                Select(target, col);
            }
        }

        public void ResetState()
        {
            _saveState = null;
        }

        /// <summary>
        /// Returns true when the collection should count as changed. A same-length array missing
        /// one of our members returns true, so that case is treated as changed.
        /// </summary>
        private bool CheckCollection(LocationBuilding[] collection)
        {
            // Order is ignored: current [A,B] against incoming [B,A] returns false, while [A,C]
            // returns true. Only membership is checked, so incoming [A,A] against current [A,B]
            // also returns false.
            if (_collection == null || _collection.Length != collection.Length)
            {
                return true;
            }

            foreach (var col in collection)
            {
                if (!_collection.Contains(col))
                {
                    return true;
                }
            }

            return false;
        }

        private void UnselectTargets(bool withEvent)
        {
            if (_target != null)
            {
                RemoveSelectComponent(_target);
            }

            if (_collection != null)
            {
                foreach (var building in _collection)
                {
                    RemoveSelectComponent(building);
                }
            }

            if (withEvent && _target != null)
            {
                OnUnselect(_target, _collection, Location);
            }

            _target = null;
            _collection = null;
        }

        private void SetSelectComponent(LocationBuilding target, bool showUI = true)
        {
            // GetOrAddComponent adds SelectComponent on a building's first selection and reuses it
            // afterwards. Play receives showUI.
            target.Selected = true;
            var selectComponent = target.GetOrAddComponent<SelectComponent>();
            selectComponent.Play(showUI);
        }

        private void RemoveSelectComponent(LocationBuilding target)
        {
            target.Selected = false;
            // A building without SelectComponent is only marked unselected.
            var selectComponent = target.gameObject.GetComponent<SelectComponent>();
            if (selectComponent != null)
            {
                selectComponent.Stop();
            }
        }

        protected virtual void OnSelect(LocationBuilding target, LocationBuilding[] collection, Location location)
        {
            // The Invoker lambda captures this call's arguments, and Invoke then runs it.
            // OnUnselect follows the same pattern.
            _select.Invoker = handler => handler.Invoke(target, collection, location);
            _select.Invoke();
        }

        protected virtual void OnUnselect(LocationBuilding target, LocationBuilding[] collection, Location location)
        {
            _unselect.Invoker = handler => handler.Invoke(target, collection, location);
            _unselect.Invoke();
        }

        private void RemoveAllBuildingHandler()
        {
            Unselect();
            ResetState();
        }

        private void RemoveBuildingHandler(LocationBuilding obj)
        {
            // Removing any selected building, target or member, clears the whole selection.
            // Unselect's default also drops the snapshot, leaving RemoveFromState nothing to do.
            if (IsSelected(obj))
            {
                Unselect();
            }

            RemoveFromState(obj);
        }

        private void RemoveFromState(LocationBuilding building)
        {
            if (_saveState != null)
            {
                // Example: a saved target 5 with collection [5,7,9]. Removing 7 leaves [5,9],
                // while removing 5 drops the whole snapshot.
                if (_saveState.targetObjectId == building.Id)
                {
                    ResetState();
                }
                else if (_saveState.collectionObjectId != null)
                {
                    var index = Array.IndexOf(_saveState.collectionObjectId, building.Id);
                    if (index != -1)
                    {
                        var list = new List<int>(_saveState.collectionObjectId);
                        list.RemoveAt(index);
                        _saveState.collectionObjectId = list.ToArray();
                    }
                }
            }
        }
    }
}
