/*
 * Keeps the location's live units in one list, creating each through the injected factory and
 * disposing it through the same factory when it leaves. Every add path appends the unit and then
 * fires ADD with it. Remove fires REMOVE before the unit leaves the list and is disposed, so
 * listeners still see it intact. Object ids either come from an internal counter that Initialize
 * resets, or are passed in, and a passed-in id can push the counter up. Lookups scan the list
 * linearly, and the array and list getters hand out new collections rather than the stored list.
 */
using System;
using System.Collections.Generic;
using Locations;
using Pirates;
using UnityEngine;
using Locations.Supports;
using Injection;
using System.Linq;
using Pirates.Types;

namespace Locations.Managers
{
    public class LocationUnitManager : LocationManager
    {
        /// <summary>
        /// Listeners live in OneListener holders; the ADD, REMOVE and REMOVE_ALL accessors below
        /// only forward to them.
        /// </summary>
        private readonly OneListener<LocationUnit> _addListener = new OneListener<LocationUnit>();

        private readonly OneListener<LocationUnit> _removeListener = new OneListener<LocationUnit>();

        private readonly OneListener _removeAllListener = new OneListener();

        /// <summary>
        /// Live units in insertion order. The capacity of 64 is only the first allocation, and the
        /// list grows past it.
        /// </summary>
        private readonly List<LocationUnit> _collection;

        [Inject]
        private LocationObjectFactory Factory;
        /// <summary>
        /// Holds the last generated id or the highest explicit id seen, whichever is larger.
        /// Example: after Add(10, ...) with an explicit id, the next generated id is 11.
        /// </summary>
        private int _objectId;

        public LocationUnitManager()
        {
            _collection = new List<LocationUnit>(64);
        }

        public event Action<LocationUnit> ADD
        {
            add { _addListener.Add(value); }
            remove { _addListener.Remove(value); }
        }

        public event Action<LocationUnit> REMOVE
        {
            add { _removeListener.Add(value); }
            remove { _removeListener.Remove(value); }
        }

        public event Action REMOVE_ALL
        {
            add { _removeAllListener.Add(value); }
            remove { _removeAllListener.Remove(value); }
        }

        public LocationUnit Add(int unitId, int level, float x, float y)
        {
            // Ids come from a counter that starts at zero on Initialize, so the first generated id
            // is 1. Overloads that take an explicit objectId raise the counter to at least that id,
            // so a generated id does not clash with one passed in earlier.
            _objectId++;
            // Every positional overload ends in AddInternal. The ones without an actorType
            // argument get UnitActorType.None.
            return AddInternal<LocationUnit>(_objectId, unitId, level, x, y);
        }

        public LocationUnit Add(int unitId, int level, PointF position)
        {
            _objectId++;
            return AddInternal<LocationUnit>(_objectId, unitId, level, position.x, position.y);
        }

        public LocationUnit Add(int unitId, int level, Point position)
        {
            _objectId++;
            return AddInternal<LocationUnit>(_objectId, unitId, level, position.x, position.y);
        }

        public LocationUnit Add(int objectId, int unitId, int level, float x, float y)
        {
            return AddInternal<LocationUnit>(objectId, unitId, level, x, y);
        }

        public LocationUnit Add(int objectId, int unitId, int level, PointF position, UnitActorType actorType)
        {
            return AddInternal<LocationUnit>(objectId, unitId, level, position.x, position.y, actorType);
        }

        public LocationUnit Add(int objectId, int unitId, int level, Point position)
        {
            return AddInternal<LocationUnit>(objectId, unitId, level, position.x, position.y);
        }

        /// <summary>
        /// Used for unit subtypes that need only a position. It takes a generated id and calls the
        /// one-argument SetContent, so no unit id, level or actor type is set here.
        /// </summary>
        public T Add<T>(PointF position) where T : LocationUnit
        {
            _objectId++;

            T unit = Factory.Instantiate<T>();
            unit.SetContent(_objectId);
            unit.PositionF = position;

            _collection.Add(unit);

            _addListener.Invoke(unit);

            return unit;
        }

        protected T AddInternal<T>(int objectId, int unitId, int level, float x, float y, UnitActorType actorType = UnitActorType.None) where T : LocationUnit
        {
            // The counter is raised but never lowered. With the counter at 5, an explicit id of 9
            // sets it to 9, while an explicit id of 3 leaves it at 5. An id already in the list is
            // accepted as well, and Get then returns the earlier unit.
            if (objectId > _objectId)
                _objectId = objectId;

            T unit = Factory.Instantiate<T>();
            unit.SetContent(objectId, unitId, level);
            unit.ActorType = actorType;
            unit.PositionF = new PointF(x, y);

            _collection.Add(unit);

            // ADD fires only once the unit is listed and positioned, so a handler can already find
            // it with Get.
            _addListener.Invoke(unit);

            return unit;
        }

        public void Remove(int id)
        {
            // An unknown id does nothing and fires no event.
            LocationUnit unit = Get(id);
            if (unit != null)
            {
                // REMOVE is raised first, so handlers get the unit while it is still listed and
                // not yet disposed.
                _removeListener.Invoke(unit);
                _collection.Remove(unit);
                Factory.Dispose(unit);
            }
        }


        /// <summary>
        /// Each non-null unit is disposed and the list is emptied. No per-unit REMOVE is fired,
        /// only the single REMOVE_ALL, and that one is skipped when dispatchEvent is false.
        /// </summary>
        public void RemoveAll(bool dispatchEvent = true)
        {
            foreach (var unit in _collection)
            {
                if (unit != null)
                {
                    Factory.Dispose(unit);
                }
            }
            _collection.Clear();
            if(dispatchEvent)
                _removeAllListener.Invoke();
        }

        /// <summary>
        /// Юниты по типу передвижения
        /// </summary>
        public LocationUnit[] GetByMovementType(Pirates.Types.UnitMovementType type)
        {
            // Both enums are cast to ParentType so they can be compared on one type. The result is
            // a new array, which is empty when nothing matches.
            IEnumerable<LocationUnit> walls = _collection.Where(item => (ParentType)item.MovementType == (ParentType)type);
            return walls.ToArray();
        }

        /// <summary>
        /// получить по id юнита
        /// </summary>
        public LocationUnit Get(int objectId)
        {
            // Linear search. It returns null when no unit has the id, and the first match when
            // several share it.
            return _collection.FirstOrDefault(unit => unit.Id == objectId);
        }

        /// <summary>
        /// Вернуть весь список объектов(сделано для сохранения)
        /// </summary>
        public LocationUnit[] Collection
        {
            get { return _collection.ToArray(); }
        }

        /// <summary>
        /// Вернуть весь список объектов(сделано для сохранения)
        /// </summary>
        /// <param name="result">если указан в результат сохранится в переданый лист</param>
        public List<LocationUnit> GetList(List<LocationUnit> result = null)
        {
            // With no list passed, a new copy is made. With a list passed, the units are appended
            // after whatever it already holds, without clearing it.
            if (result == null)
            {
                result = new List<LocationUnit>(_collection);
            }
            else
            {
                result.AddRange(_collection);
            }

            return result;
        }

        public override void Dispose()
        {
            // Units are disposed without the REMOVE_ALL event. Then the add and remove listener
            // lists are cleared, and REMOVE_ALL is raised once, directly, before base disposal.
            RemoveAll(false);
            _addListener.RemoveAll();
            _removeListener.RemoveAll();
            _removeAllListener.Invoke();
            base.Dispose();
        }

        public void HideAllUnits(bool flag)
        {
            foreach (var unit in _collection)
            {
                if (unit == null)
                    continue;
                // A flag of true deactivates each unit's GameObject and false reactivates it. The
                // list itself is left unchanged.
                unit.gameObject.SetActive(!flag);
            }
        }

        protected override void Initialize()
        {
            // Resetting the counter makes ids generated after initialization start again at 1.
            _objectId = 0;
        }
    }
}
