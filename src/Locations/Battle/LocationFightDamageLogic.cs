/*
 * Runs damage mediators over time. Add registers a mediator and hooks the logic tick, Remove
 * blanks its slot, and each tick advances every live mediator by the fight step and the frame
 * delta. A mediator whose remaining time runs out gets OnRemove and then Dispose. A mediator
 * already disposed elsewhere is dropped silently, and the list is compacted in the same pass.
 */
using System.Collections.Generic;
using Common.Data;
using Common.Utilities;
using Locations.Battle;
using Locations.Battle.Mediator;
using Locations.Logics;
using UnityEngine;

namespace Locations.Battle
{
    public class LocationFightDamageLogic : LocationLogic
    {
        [Injection.Inject]
        private LocationFightLogic _fightLogic;

        private readonly List<FightDamageMediator>  _collection = new List<FightDamageMediator>();

        public void Add(FightDamageMediator mediator)
        {
            // Subscribes on every Add; the listener keeps the handler only once, so it runs once
            // per tick.
            LogicTick += TickLogicHandler;
            // A mediator that is already in the list is not added twice; the duplicate is only
            // logged.
            if (!_collection.Contains(mediator))
            {
                _collection.Add(mediator);
            }
            else Common.Utilities.Logger.LogError("ERROR");
        }

        public void Remove(FightDamageMediator mediator)
        {
            // The slot is nulled rather than removed, so indices stay in place if this runs during
            // a tick. The next tick squeezes the null out.
            var index = _collection.IndexOf(mediator);
            if (index != -1)
            {
                _collection[index] = null;
            }
        }

        private void TickLogicHandler()
        {
            var step = _fightLogic.Step;
            var count = _collection.Count;

            var from = 0;
            var to = 0;
            while (from < count)
            {
                var info = _collection[from];
                if (info != null)
                {
                    // Disposed elsewhere, so it is dropped without calling OnRemove.
                    if(info.Disposed)
                    {
                        _collection[from] = null;
                    }
                    else
                    {
                        info.AdvanceTime(step, Time.deltaTime);
                        if (info.RemainingTime <= 0)
                        {
                            info.OnRemove();
                            info.Dispose();
                            _collection[from] = null;
                        }
                        else
                        {
                            if (from != to)
                            {
                                _collection[to] = info;
                                _collection[from] = null;
                            }
                            to++;
                        }
                    }
                }

                from++;
            }

            if (from != to)
            {
                // Count is reread so mediators added while the loop ran, past its original range,
                // are moved down too. For example, with an original count of 3, to at 1 and one
                // new entry at index 3, that entry moves to index 1 and everything from index 2
                // onward is removed.
                count = _collection.Count;
                while (from < count)
                {
                    _collection[to] = _collection[from];
                    from++;
                    to++;
                }

                _collection.RemoveRange(to, count - to);
            }
        }

        /// <summary>
        /// Remaining mediators are disposed without OnRemove.
        /// </summary>
        public override void Dispose()
        {
            foreach (var info in _collection)
            {
                if (info != null)
                {
                    info.Dispose();
                }
            }

            _collection.Clear();
            
            base.Dispose();
        }
    }
}
