/*
 * Keeps the client's list of the user's active fights in step with server updates and with the
 * loaded battle locations. UpdateList, AddFight and RemoveFight change the list together with a
 * per-fight time stamp and raise CHANGED. They raise USER_BASE_IN_BATTLE only when
 * UserBaseInBattle flips. After a list change with no battle location loaded, the first fight is
 * joined automatically if it is an attack, and a flag allows just one such request until the
 * location model next loads or unloads a location. Join, AutoFight and LeaveCurrent send their
 * server request first and then dispose the battle locations that no longer apply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Utilities;
using Injection;
using Locations;
using Locations.Logics;
using Net;

namespace Managers
{
    //Менеджер списка пользователей активных боевых сообщений
    public class ActiveFightsManager : Manager
    {
        public event Action CHANGED
        {
            add { _changedListener.Add(value); }
            remove { _changedListener.Remove(value); }
        }

        public event Action USER_BASE_IN_BATTLE
        {
            add { _userBaseInBattleListener.Add(value); }
            remove { _userBaseInBattleListener.Remove(value); }
        }

        [Inject]
        private ServerRequest _serverRequest;

        [Inject]
        private Map.MapServerRequest _mapServerRequest;

        [Inject]
        private Map.MapUserManager _mapUserManager;

        [Inject]
        private Locations.LocationModel _locationModel;

        /// <summary>
        /// Set when CheckToAutoStartFight calls Join, and cleared by the location model's Loading
        /// and UnLoading events, so only one automatic join is sent while waiting for a location
        /// change.
        /// </summary>
        private bool _requestedAutoStart = false;
        private bool _baseUnderAttack;

        private readonly OneListener _changedListener = new OneListener();
        private readonly OneListener _userBaseInBattleListener = new OneListener();

        private readonly List<ActiveFight> _collection = new List<ActiveFight>();
        /// <summary>
        /// Maps a fight id to TimeManager.unscaledTime at the moment the fight was stored;
        /// UpdateList, AddFight and RemoveFight keep it in step with _collection.
        /// </summary>
        private readonly Dictionary<long, float> _addTimeCollection = new Dictionary<long, float>();

        public ActiveFightsManager()
        {
        }

        protected override void Initialize()
        {
            base.Initialize();

            // Any location load or unload re-arms the automatic join in CheckToAutoStartFight.
            _locationModel.Loading += LocationModelOnLoading;
            _locationModel.UnLoading += LocationModelOnUnLoading;
        }

        public List<ActiveFight> Collection
        {
            get { return _collection; }
        }

        public int Count
        {
            get { return _collection == null ? 0 : _collection.Count; }
        }

        public bool IsEmpty
        {
            get { return _collection == null || _collection.Count == 0; }
        }

        public bool BaseUnderAttack
        {
            get { return _baseUnderAttack; }
            // Every assignment raises CHANGED, even when the value does not change.
            set
            {
                _baseUnderAttack = value;
                _changedListener.Invoke();
            }
        }

        public bool UserBaseInBattle
        {
            get
            {
                // True when at least one fight has isAttack false; an empty list gives false. The
                // update methods compare this value before and after a change.
                return _collection.Any(x => !x.isAttack);
            }
        }

        /// <summary>
        /// Returns the recorded add time, or -1 for an unknown id; for example, a fight stored when
        /// unscaledTime was 12.5 returns 12.5 until it is removed or UpdateList stamps it again.
        /// </summary>
        public float GetAddTimeByFightId(long fightID)
        {
            if (_addTimeCollection.ContainsKey(fightID))
            {
                return _addTimeCollection.GetValue(fightID);
            }

            return -1;
        }

        //Присоединиться к бою
        public void Join(long id)
        {
            _serverRequest.joinFight(id);

            // Removes every loaded battle location whose fight id differs from id and tells the
            // server it left each one. After each disposal the scan restarts, so the loop ends
            // only when a full pass finds no such location; a battle location for id itself is
            // kept.
            var cycle = true;
            while (cycle)
            {
                cycle = false;
                foreach (var location in _locationModel.Collection)
                {
                    if (location.Type == LocationType.Battle)
                    {
                        if (location.Get<LocationBattleLogic>().Id != id)
                        {
                            Leave(location.Get<LocationBattleLogic>().Id);
                            cycle = true;
                            _locationModel.DisposeLocation(location);
                            break;
                        }
                    }
                }
            }
        }

        //Автоматически завершить бой
        public void AutoFight(long id)
        {
            _serverRequest.forceFightEnd(id);

            // The location is dropped and the own location loaded only when the ended fight is the
            // one currently shown.
            if (IsCurrent(id))
            {
                LeaveCurrent(true);
            }
        }

        public void LeaveCurrent(bool loadSelf)
        {
            // Assumes the current location is a battle; the id is read before that location is
            // disposed.
            this.Leave(_locationModel.Current.Get<LocationBattleLogic>().Id);

            _locationModel.DisposeLocation(_locationModel.Current);
            _locationModel.LoadSelfLoacation(loadSelf);
        }

        //Покинуть бой
        public void Leave(long id)
        {
            _serverRequest.leaveFight(id);
        }

        //Обновление списка боёв пользователя
        public void UpdateList(ActiveFight[] items)
        {
            // Captured before the list changes so that USER_BASE_IN_BATTLE fires only when the
            // value flips.
            var baseInBattle = UserBaseInBattle;

            _collection.Clear();
            _collection.AddRange(items);
            _changedListener.Invoke();

            // Every fight in items gets the current time, including fights that were already
            // known. A duplicate id makes Dictionary.Add throw after the list has been replaced
            // and CHANGED has fired.
            _addTimeCollection.Clear();
            foreach (var activeFight in items)
            {
                _addTimeCollection.Add(activeFight.id, TimeManager.unscaledTime);
            }

            CheckToAutoStartFight();

            if (baseInBattle != UserBaseInBattle)
            {
                _userBaseInBattleListener.Invoke();
            }
        }

        public void AddFight(ActiveFight data)
        {
            var baseInBattle = UserBaseInBattle;

            // A fight whose id is already listed is ignored, with no CHANGED and no auto-start
            // check; an existing time stamp for the id is kept.
            if (_collection.All(x => x.id != data.id))
            {
                if (!_addTimeCollection.ContainsKey(data.id))
                {
                    _addTimeCollection.Add(data.id, TimeManager.unscaledTime);
                }

                _collection.Add(data);
                _changedListener.Invoke();

                CheckToAutoStartFight();
            }

            if (baseInBattle != UserBaseInBattle)
            {
                _userBaseInBattleListener.Invoke();
            }
        }

        public void RemoveFight(ActiveFight data)
        {
            var baseInBattle = UserBaseInBattle;

            var item = _collection.FirstOrDefault(x => x.id == data.id);
            // Matching is by id, so data only needs the right id; an unknown id changes nothing
            // and raises no event.
            if (item != null)
            {
                if (_addTimeCollection.ContainsKey(data.id))
                {
                    _addTimeCollection.Remove(data.id);
                }

                _collection.Remove(item);
                _changedListener.Invoke();
            }

            if (baseInBattle != UserBaseInBattle)
            {
                _userBaseInBattleListener.Invoke();
            }
        }

        public bool IsCurrent(long fightId)
        {
            if (_locationModel.Current != null && _locationModel.Current.Type == LocationType.Battle)
            {
                return _locationModel.Current.Get<LocationBattleLogic>().Id ==
                       fightId;
            }

            return false;
        }

        public bool IsMarchInBattle(int marchId)
        {
            return Collection.Exists(temp => temp.marchId == marchId);
        }

        private void CheckToAutoStartFight()
        {
            if (IsEmpty)
            {
                return;
            }

            // Any loaded battle location stops the automatic join, whether or not it is the
            // current one.
            foreach (var current in _locationModel.Collection)
            {
                if (current.Type == LocationType.Battle)
                {
                    //Если у пользователя есть загруженная битва - ничего не делаем!
                    return;
                }
            }

            //У пользователя нет загруженных битв.. Связи с этим - автоматически загружаем.
            if (_collection[0].isAttack)
            {
                // Only the first fight in list order is considered, so if it is not an attack
                // nothing is joined, even when later fights are attacks. No battle location is
                // loaded at this point, so Join only sends the join request.
                if (!_requestedAutoStart)
                {
                    _requestedAutoStart = true;
                    Join(_collection[0].id);
                }
            }
        }

        private void LocationModelOnLoading(Locations.Location location)
        {
            _requestedAutoStart = false;
        }

        private void LocationModelOnUnLoading()
        {
            _requestedAutoStart = false;
        }
    }
}
