/*
 * Holds the marches known for one server, keyed by march id, and keeps listeners in step with
 * them. Set and UpdateTime create or refresh entries from server data, and Remove disposes and
 * drops them. Each change raises the ADD, UPDATE, REMOVE or CHANGE event, plus per-coordinate
 * subscriptions for the march's origin and destination. A tick handler removes returning marches
 * once their time runs out, with an optional delay, and raises a one-time update for marches not
 * yet marked completed. Lookups by id, coordinates or owner read the dictionary, except where an
 * offline manager takes over.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pirates;
using Injection;
using Pirates.Managers;
using Pirates.Types;
using Managers;


namespace Map
{
    public class MarchManager : Manager
    {
        #region Injections

        [Inject] private MapServerRequest _serverRequest;
        [Inject] private MapMarchManager _manager;
        [Inject] private PlayerInfo _playerInfo;
        [Inject] private IInject _inject;
        private OfflineManager _offlineManager;
        [Inject] private MapManager _mapManager;

        #endregion

        private readonly int _serverId;

        private readonly Dictionary<int, MapMarch> _mapMarches = new Dictionary<int, MapMarch>();

        public MarchManager(int serverId)
        {
            _serverId = serverId;
        }


        private readonly OneListener _changeListener = new OneListener();

        public event Action CHANGE
        {
            add { _changeListener.Add(value); }
            remove { _changeListener.Remove(value); }
        }


        private readonly OneListener<int> _updateListener = new OneListener<int>();

        public event Action<int> UPDATE
        {
            add { _updateListener.Add(value); }
            remove { _updateListener.Remove(value); }
        }

        private readonly OneListener<int> _addListener = new OneListener<int>();

        public event Action<int> ADD
        {
            add { _addListener.Add(value); }
            remove { _addListener.Remove(value); }
        }

        private readonly OneListener<int> _removeListener = new OneListener<int>();

        public event Action<int> REMOVE
        {
            add { _removeListener.Add(value); }
            remove { _removeListener.Remove(value); }
        }

        public int ServerId
        {
            get { return _serverId; }
        }

        public bool IsCurrent
        {
            // Casts to object before comparing, so the check is reference identity with the march
            // manager's Current.
            get { return (object) _manager.Current == this; }
        }

        protected override void Initialize()
        {
            base.Initialize();

            TICK += OnTick;
        }

        /// <summary>
        /// Removing a march while enumerating the dictionary's values would invalidate the
        /// enumeration. After each removal the loop therefore breaks out and scans again from the
        /// start, until a pass removes nothing.
        /// </summary>
        private void OnTick()
        {
            bool repeat = true;
            while (repeat)
            {
                repeat = false;
                foreach (var march in _mapMarches.Values)
                {
                    switch (march.Status)
                    {
                        case MarchStatus.GoBack:
                        {
                            // A returning march is removed once its remaining time is at or below
                            // zero. If it needs a delay, the first tick only marks the delay as
                            // started and later ticks subtract DeltaTime. With delayToRemove 0.5
                            // and DeltaTime 0.2, the march is removed on the fourth tick, at -0.1.
                            if (march.RemainingTime <= 0)
                            {
                                bool needRemove = false;
                                if (march.needDelayToRemove)
                                {
                                    if (!march.delayToRemoveStarted)
                                    {
                                        march.delayToRemoveStarted = true;
                                    }
                                    else
                                    {
                                        march.delayToRemove -= DeltaTime;
                                        if (march.delayToRemove <= 0)
                                        {
                                            needRemove = true;
                                        }
                                    }
                                }
                                else
                                {
                                    needRemove = true;
                                }

                                if (needRemove)
                                {
                                    Remove(march.MarchId);
                                    repeat = true;
                                }
                            }

                            break;
                        }
                        default:
                        {
                            // Any other status gets one update and one subscription dispatch.
                            // Complete then marks the march so the following ticks do not repeat
                            // them.
                            if (!march.Completed)
                            {
                                OnUpdate(march.MarchId);
                                DispatchSubscribe(march);
                                march.Complete();
                            }

                            break;
                        }
                    }

                    if (repeat)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Blocks a known march and notifies subscribers at its origin and destination. Unknown ids
        /// are ignored, and the general events are not raised.
        /// </summary>
        public void BlockMarch(int marchId)
        {
            var m = Get(marchId);
            if (m != null)
            {
                m.Block();
                DispatchSubscribe(m);
            }
        }

        /// <summary>
        /// An existing march object is reused and refreshed in place, so holders of it see the new
        /// data; a new object is stored only when the id is absent. Injection runs on every call,
        /// for new and existing marches. UPDATE is raised for known ids and ADD for new ones,
        /// followed by the subscriptions and CHANGE.
        /// </summary>
        public void Set(MapAttackingMarch data)
        {
            bool has = _mapMarches.TryGetValue(data.marchId, out var m);
            var march = m ?? new MapMarch();
            march.Set(data);
            _inject.Inject(march);
            if (!has)
            {
                _mapMarches[data.marchId] = march;
            }

            if (has)
            {
                OnUpdate(data.marchId);
            }
            else
            {
                OnAdd(data.marchId);
            }

            DispatchSubscribe(march);

            OnChange();
        }

        public void Set(MapMarchFullInfo data)
        {
            bool has = _mapMarches.TryGetValue(data.marchId, out var m);

            // A march counts as an intervention when it is a Fight march on the way (Hike) to the
            // player's own base coordinates on the player's server. The second Set argument flags
            // whether the player owns the march.
            bool intervention = data.status == MarchStatus.Hike && data.type == MarchType.Fight &&
                                data.serverId == _mapManager.UserServerId && data.to == _mapManager.UserCoords;
            var march = m ?? new MapMarch();
            march.Set(data, data.owner.id == _playerInfo.UserId, intervention);
            _inject.Inject(march);

            if (!has)
            {
                _mapMarches[data.marchId] = march;
            }

            if (has)
            {
                OnUpdate(data.marchId);
            }
            else
            {
                OnAdd(data.marchId);
            }

            DispatchSubscribe(march);

            OnChange();
        }

        /// <summary>
        /// Refreshes only marches that are already known; unknown ids raise nothing.
        /// </summary>
        public void UpdateTime(int marchId, float remainingTime, float passedTime)
        {
            if (_mapMarches.TryGetValue(marchId, out var march))
            {
                march.SetTime(remainingTime, passedTime);
                OnUpdate(marchId);
                DispatchSubscribe(march);
                OnChange();
            }
        }

        public void UpdateEnemyMarches()
        {
            _serverRequest.mapGetWatchtowerInfo();
        }

        public void AddMarches(MapMarchFullInfo[] marches)
        {
            foreach (var march in marches)
            {
                Set(march);
            }
        }

        /// <summary>
        /// The march is disposed and dropped before the events fire, so REMOVE handlers no longer
        /// find it through Get. Its From and To are still read for the subscription dispatch.
        /// </summary>
        public void Remove(int marchId)
        {
            if (_mapMarches.TryGetValue(marchId, out var march))
            {
                march.Dispose();
                _mapMarches.Remove(marchId);
                OnRemove(marchId);
                DispatchSubscribe(march);
                OnChange();
            }
        }

        /// <summary>
        /// With an offline manager set, lookups by id go to it instead of the dictionary.
        /// </summary>
        public MapMarch Get(int marchId)
        {
            if (_offlineManager != null)
            {
                return _offlineManager.GetMarch(marchId);
            }

            _mapMarches.TryGetValue(marchId, out var march);
            return march;
        }

        /// <summary>
        /// Matches on the march's current coordinates, not on its origin or destination, and
        /// returns a lazy query over the live dictionary.
        /// </summary>
        public IEnumerable<MapMarch> Get(Point coords)
        {
            return _mapMarches.Values.Where(m => m.CurrentCoords == coords);
        }

        public IEnumerable<MapMarch> GetMarches(int userId)
        {
            return _mapMarches.Values.Where(m => m.Owner.id == userId);
        }

        /// <summary>
        /// Matches the owner's marches that start or end at the coordinates.
        /// </summary>
        public IEnumerable<MapMarch> GetMarchesOnCoord(int userId, Point coords)
        {
            if (_offlineManager != null)
            {
                return _offlineManager.GetMarchesOnCoord(userId, coords);
            }

            return _mapMarches.Values.Where(m => (m.Owner.id == userId) && (m.From == coords || m.To == coords));
        }

        public IEnumerable<MapMarch> GetMarches()
        {
            return _mapMarches.Values;
        }

        /// <summary>
        /// Clears the marches and disposes every coordinate subscription, which removes their
        /// handlers, before clearing the change, add and remove listeners.
        /// </summary>
        public override void Dispose()
        {
            _mapMarches.Clear();

            foreach (var s in _subscribes)
            {
                s.Value.Dispose();
            }

            _subscribes.Clear();

            _changeListener.RemoveAll();
            _addListener.RemoveAll();
            _removeListener.RemoveAll();
            base.Dispose();
        }

        protected virtual void OnChange()
        {
            _changeListener.Invoke();
        }

        protected virtual void OnUpdate(int marchId)
        {
            _updateListener.Invoke(marchId);
        }

        protected virtual void OnAdd(int marchId)
        {
            _addListener.Invoke(marchId);
        }

        protected virtual void OnRemove(int marchId)
        {
            _removeListener.Invoke(marchId);
        }


        public bool IsTarget(Point coords)
        {
            return _mapMarches.Any(s => s.Value.To == coords);
        }

        private readonly Dictionary<Point, MarchSubscribe> _subscribes = new Dictionary<Point, MarchSubscribe>();

        /// <summary>
        /// Returns the same subscription object for equal coordinates, creating it on the first
        /// request; it stays alive until Dispose.
        /// </summary>
        public IMarchSubscribe Subscribe(Point coords)
        {
            if (!_subscribes.TryGetValue(coords, out var subscribe))
            {
                subscribe = new MarchSubscribe();
                _subscribes[coords] = subscribe;
            }

            return subscribe;
        }

        private void DispatchSubscribe(Point coords)
        {
            if (_subscribes.TryGetValue(coords, out var subscribe))
            {
                subscribe.Dispatch();
            }
        }

        /// <summary>
        /// Notifies subscribers at both the origin and the destination; coordinates nobody
        /// subscribed to are skipped.
        /// </summary>
        private void DispatchSubscribe(MapMarch march)
        {
            DispatchSubscribe(march.From);
            DispatchSubscribe(march.To);
        }

        public interface IMarchSubscribe
        {
            event Action CHANGE;
        }

        public class MarchSubscribe : IDisposable, IMarchSubscribe
        {
            private readonly OneListener _changeListener = new OneListener();

            public event Action CHANGE
            {
                add { _changeListener.Add(value); }
                remove { _changeListener.Remove(value); }
            }

            public void Dispatch()
            {
                _changeListener.Invoke();
            }

            public void Dispose()
            {
                _changeListener.RemoveAll();
            }
        }
    }
}
