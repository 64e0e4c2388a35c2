/*
 * Draws a line view for every active march, tagged with a status that describes how the march
 * relates to the player. Initialize builds lines for the current marches and subscribes to the
 * active-marches manager. ADD and UPDATE both create or refresh a line, and REMOVE disposes it.
 * While the camera moves, every line's visibility is rechecked at most once per 15 ms, and again
 * unconditionally when the camera stops.
 */
using System.Collections.Generic;
using Injection;
using Managers;
using MVC.Initializations;
using UnityEngine;

namespace Map
{
    public class MapViewArhipelagoLineManager : Manager
    {
        [Inject]
        private MapActiveMarchesManager _mapActiveMarchManager;

        [Inject]
        private MapMarchManager _marchManager;
        
        [Inject]
        private MapViewManager _viewManager;

        [Inject]
        private IInject _inject;

        [Inject]
        private MapArchipelagoView _context;
        
        [Inject]
        private PlayerInfo _playerInfo;
        
        [Inject]
        private MapManager _mapManager;

        /// <summary>
        /// One line view per march id.
        /// </summary>
        private readonly Dictionary<int, MapArchipelagoLineView> _marches = new Dictionary<int, MapArchipelagoLineView>();
        /// <summary>
        /// Environment.TickCount, in milliseconds, at the last visibility pass during a camera
        /// move.
        /// </summary>
        private int _lastUpdate;

        protected override void Initialize()
        {
            base.Initialize();
            MapMarchManagerOnUpdate();
            _context.MOVE += TargetOnMove;
            _context.MOVE_STOPED += TargetOnMoveStoped;
        }

        /// <summary>
        /// Runs unconditionally, so the final camera position is always applied even when the last
        /// move fell inside the throttle window.
        /// </summary>
        private void TargetOnMoveStoped(Vector2 position)
        {
            foreach (var marche in _marches.Values)
            {
                marche.UpdateVisible();
            }   
        }

        private void TargetOnMove(Vector2 position)
        {
            // With the last pass at 100, a move at 110 gives 10 and is skipped, while a move at
            // 120 gives 20 and runs.
            if ((System.Environment.TickCount - _lastUpdate) > 15)
            {
                _lastUpdate = System.Environment.TickCount;
                foreach (var marche in _marches.Values)
                {
                    marche.UpdateVisible();
                }
            }
        }

        /// <summary>
        /// Clears first, then subscribes and draws every current march; UpdateMarch creates a line
        /// for any id that has none yet.
        /// </summary>
        private void MapMarchManagerOnUpdate()
        {
            Clear();
            _mapActiveMarchManager.ADD += MarchOnAdd;
            _mapActiveMarchManager.REMOVE += MarchOnRemove;
            _mapActiveMarchManager.UPDATE += MarchOnUpdate;

            foreach (var march in _mapActiveMarchManager.Marches)
            {
                UpdateMarch(march);
            }
        }

        /// <summary>
        /// An update for an id with no line creates one, unlike the march view manager, which
        /// ignores it.
        /// </summary>
        private void MarchOnUpdate(int marchId)
        {
            var march = _mapActiveMarchManager.Get(marchId);
            UpdateMarch(march);
        }

        private bool IsSelfMarch(MapMarchActive march)
        {
            return march.OwnerId == _playerInfo.UserId;
        }
        /// <summary>
        /// Another owner's march whose target is the player's coordinates and whose type is
        /// assault, fight or scouting.
        /// </summary>
        private bool IsMarchAttackSelf(MapMarchActive march)
        {
            return march.OwnerId != _playerInfo.UserId &&
                    march.To == _mapManager.UserCoords &&
                        march.Any( MarchType.Assault, MarchType.Fight, MarchType.Scouting);
        }
        private bool IsMarchClanResourceToSelf(MapMarchActive march)
        {
            return march.Type == MarchType.Resources && march.To == _mapManager.UserCoords;
        }
        private bool IsMarchClanSupportToSelf(MapMarchActive march)
        {
            return march.Any( MarchType.AttackUnits, MarchType.DefenceUnits) && march.To == _mapManager.UserCoords;
        }

        /// <summary>
        /// Starts at Enemy, and each later check that matches overrides the earlier ones. The
        /// player's own DefenceUnits march to their own coordinates becomes IsSelf and then
        /// SupportToSelf. Another owner's Resources march to the player becomes ResourceToSelf.
        /// Another owner's march to any other cell stays Enemy.
        /// </summary>
        private MapArchipelagoLineView.Status GetStatus(MapMarchActive march)
        {
            var status = MapArchipelagoLineView.Status.Enemy;
            if (IsSelfMarch(march))
            {
                status = MapArchipelagoLineView.Status.IsSelf;
            }
            if (IsMarchAttackSelf(march))
            {
                status = MapArchipelagoLineView.Status.AttackToSelf;
            }
            if (IsMarchClanResourceToSelf(march))
            {
                status = MapArchipelagoLineView.Status.ResourceToSelf;
            }
            if (IsMarchClanSupportToSelf(march))
            {
                status = MapArchipelagoLineView.Status.SupportToSelf;
            }
            return status;
        }

        private void UpdateMarch(MapMarchActive march)
        {
            MapArchipelagoLineView marchView;
            if (_marches.TryGetValue(march.MarchId, out marchView))
            {
                marchView.SetContent(march, GetStatus(march), _context.Camera);
                UpdateView(marchView);
            }
            else
            {
                AddView(march);
            }
        }

        private void MarchOnRemove(int marchId)
        {
            RemoveView(marchId);
        }

        /// <summary>
        /// An ADD for an id that is already drawn refreshes the existing line instead of adding a
        /// second one.
        /// </summary>
        private void MarchOnAdd(int marchId)
        {
            var march = _mapActiveMarchManager.Get(marchId);
            MapArchipelagoLineView marchView;
            if (_marches.TryGetValue(marchId, out marchView))
            {
                marchView.SetContent(march, GetStatus(march), _context.Camera);
                UpdateView(marchView);
            }
            else
            {
                AddView(march);
            }
        }

        private void UpdateView(MapArchipelagoLineView march)
        {
            march.UpdateVisible();
        }

        private void AddView(MapMarchActive march)
        {
            var item = Instantiate();
            item.SetContent(march, GetStatus(march), _context.Camera);
            // The indexer assignment replaces any existing entry for this id.
            _marches[march.MarchId] = item;
            UpdateView(item);
        }

        /// <summary>
        /// Unknown ids are ignored. A known line is disposed, returned to MapViewManager and then
        /// dropped from the dictionary.
        /// </summary>
        private void RemoveView(int marchId)
        {
            MapArchipelagoLineView march;
            if (_marches.TryGetValue(marchId, out march))
            {
                march.Dispose();
                Dispose(march);
                _marches.Remove(marchId);
            }
        }

        private void Clear()
        {
            foreach (var march in _marches.Values)
            {
                march.Dispose();
                Dispose(march);
            }
            _marches.Clear();
        }

        /// <summary>
        /// Each line is injected and parented to the lines layer when it is created, before any
        /// content is set.
        /// </summary>
        private MapArchipelagoLineView Instantiate()
        {
            var item = _viewManager.Instantiate<MapArchipelagoLineView>();
            _inject.Inject(item);
            _viewManager.AddToLines(item.gameObject);
            return item;
        }

        private void Dispose(MapArchipelagoLineView view)
        {
            _viewManager.Dispose(view);
        }

        /// <summary>
        /// Unsubscribes from march events before clearing, so no line is added while the dictionary
        /// is being emptied.
        /// </summary>
        public override void Dispose()
        {
            _mapActiveMarchManager.ADD -= MarchOnAdd;
            _mapActiveMarchManager.REMOVE -= MarchOnRemove;
            _mapActiveMarchManager.UPDATE -= MarchOnUpdate;
            Clear();
            base.Dispose();
        }

    }
}
