/*
 * Holds a building's training queue of element id, quantity and queue position, and raises ADD,
 * REMOVE, REMOVE_ALL and CHANGE after each edit. Add, both Remove overloads and AddElements follow
 * the same order: change the list, recompute the next free queue position, call the virtual OnTick
 * so a subclass refreshes TotalTime, TotalSize and TotalPrice, stamp LastUpdate, then fire the
 * events, so listeners see the updated totals. Add and AddElements bring in entries through the
 * Collection setter, which sorts them with TrainHelper and either appends them to an empty queue
 * or merges them into the existing one. Subclasses also supply GetRemainingTime, which is used
 * when a cancel removes the head of the queue.
 */
using Common.Data;
using Locations.Context;
using Locations.Logics;
using Locations.Logics.Train;
using System.Collections.Generic;
using System;

namespace Locations.Components
{
    public class TrainComponent : LocationBuildingComponent, ITrain
    {
        public event Action<int, int, int> ADD
        {
            add
            {
                _add.Add(value);
            }
            remove
            {
                _add.Remove(value);
            }
        }
        private OneListener<int, int, int> _add = new OneListener<int, int, int>();

        public event Action<int, int> REMOVE
        {
            add
            {
                _remove.Add(value);
            }
            remove
            {
                _remove.Remove(value);
            }
        }
        private OneListener<int, int> _remove = new OneListener<int, int>();

        public event Action REMOVE_ALL
        {
            add
            {
                _removeAll.Add(value);
            }
            remove
            {
                _removeAll.Remove(value);
            }
        }
        private OneListener _removeAll = new OneListener();

        public event Action CHANGE
        {
            add
            {
                _change.Add(value);
            }
            remove
            {
                _change.Remove(value);
            }
        }
        private OneListener _change = new OneListener();

        /// <summary>
        /// The queue itself; subclasses treat index 0 as the element currently being trained.
        /// </summary>
        protected List<TrainElementSummary> _collection;

        public List<TrainElementSummary> Collection
        {
            get
            {
                return _collection;
            }
            set
            {
                // Assigning null is ignored rather than clearing the queue.
                if (value == null)
                {
                    return;
                }

                int count = value.Count;

                if (count > 0)
                {
                    TrainHelper.Sort(value, 0, count - 1);
                }

                // An empty queue simply takes the sorted items; otherwise TrainHelper.Merge
                // combines them with the existing entries.
                if (_collection.Count == 0)
                {
                    for (int i = 0; i < count; i++)
                    {
                        _collection.Add(value[i]);
                    }
                    return;
                }

                TrainHelper.Merge(_collection, value);
            }
        }

        public int ObjectId
        {
            get
            {
                return LocationObject.Id;
            }
        }

        private int _totalTime;

        private int _totalSize;

        private int _remainingTime;

        private int _totalPrice;

        /// <summary>
        /// Unscaled time of the last queue edit, in seconds times 1000.
        /// </summary>
        private int _lastUpdate;
        public int LastUpdate
        {
            get
            {
                return _lastUpdate;
            }
            set
            {
                _lastUpdate = value;
            }
        }

        public int TotalSize
        {
            get 
            {
                return _totalSize;
            }
            set
            {
                _totalSize = value;
            }
        }

        public int TotalTime
        {
            get
            {
                return _totalTime;
            }
            set
            {
                _totalTime = value;
            }
        }

        public int RemainingTime
        {
            get
            {
                return _remainingTime;
            }
            set
            {
                _remainingTime = value;
            }
        }

        public int TotalPrice
        {
             get
            {
                return _totalPrice;
            }
            set
            {
                _totalPrice = value;
            }
        }
        /// <summary>
        /// The next free queue position: one above the highest position in the queue, or 0 when the
        /// queue is empty.
        /// </summary>
        private int _queuePosition;
        public int QueuePosition
        {
            get
            {
                return _queuePosition;
            }
            set
            {
                _queuePosition = value;
            }
        }

        protected HealthComponent _healthComponent;

        public TrainComponent()
        {
            _collection = new List<TrainElementSummary>();
        }

        protected override void Initialize()
        {
            base.Initialize();

            _healthComponent = GetComponent<HealthComponent>();
        }

        /// <summary>
        /// Listeners get CHANGE and REMOVE_ALL from RemoveAll after the base Dispose has run.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            RemoveAll();
        }

        /// <summary>
        /// A single element is wrapped in a list and assigned through Collection, so it gets the
        /// same sort and merge as a bulk load.
        /// </summary>
        public void Add(int elementId, int queuePosition, int quantity = 1)
        {
            var summary = new TrainElementSummary();
            summary.id = elementId;
            summary.quantity = quantity;
            summary.queuePosition = queuePosition;

            List<TrainElementSummary> list = new List<TrainElementSummary>();
            list.Add(summary);
            Collection = list;
            UpdateQueuePosition();

            OnTick();

            // Unscaled seconds times 1000, truncated to int.
            LastUpdate = (int)(TimeManager.unscaledTime * 1000);

            _add.Invoke(elementId, queuePosition, quantity);
            _change.Invoke();
        }

        public void Remove(int elementId, int quantity, bool isCancel = false)
        {
            int count = _collection.Count;

            for (int i = 0; i < count; i++)
            {
                TrainElementSummary element = _collection[i];

                if (element.id == elementId)
                {
                    // Only the first entry with this id is changed; an unknown id does nothing and
                    // raises no event.
                    element.quantity -= quantity;

                    if (element.quantity <= 0)
                    {
                        _collection.Remove(element);

                        // When a cancel empties the head entry, the new head starts from its full
                        // time from GetRemainingTime; the list is already shortened, so index 0 is
                        // the next element.
                        if (isCancel && _collection.Count > 0 && i == 0)
                        {
                            _remainingTime = GetRemainingTime(_collection[0].id);
                        }

                        UpdateQueuePosition();
                    }

                    OnTick();

                    LastUpdate = (int)(TimeManager.unscaledTime * 1000);

                    // The requested quantity is reported even if the entry held fewer.
                    _remove.Invoke(elementId, quantity);
                    _change.Invoke();

                    return;
                }
            }
        }

        protected virtual int GetRemainingTime(int elementId)
        {
            return 0;
        }

        public void Remove(int elementId)
        {
            // Removes the whole entry for the id, and REMOVE reports -1 as the quantity.
            // RemainingTime is not reset here, even when the head is removed.
            foreach (var element in _collection)
            {
                if (element.id == elementId)
                {
                    _collection.Remove(element);
                    UpdateQueuePosition();

                    OnTick();

                    LastUpdate = (int)(TimeManager.unscaledTime * 1000);

                    _remove.Invoke(elementId, -1);
                    _change.Invoke();

                    // The return is required: continuing the foreach after Remove changed the list
                    // would throw InvalidOperationException.
                    return;
                }
            }
        }

        public void AddElements(TrainElementsSummary element)
        {
            // RemainingTime is taken from the summary before OnTick, so the recomputed totals
            // include it.
            _remainingTime = element.remainingTime;
            Collection = element.queue;
            UpdateQueuePosition();

            OnTick();

            LastUpdate = (int)(TimeManager.unscaledTime * 1000);

            // ADD fires once per item in the incoming summary, followed by a single CHANGE.
            foreach (var item in element.queue)
            {
                _add.Invoke(item.id, item.queuePosition, item.quantity);
            }
            _change.Invoke();
        }

        public void RemoveAll()
        {
            // The events fire before the clear, so listeners still see the old queue; the times
            // and QueuePosition are not reset.
            _change.Invoke();
            _removeAll.Invoke();
            _collection.Clear();
        }

        public int GetElementCount(int elementId)
        {
            foreach (var element in _collection)
            {
                if (element.id == elementId)
                {
                    return element.quantity;
                }
            }
            return 0;
        }

        public int GetQueuePosition(int elementId)
        {
            for (int i = 0; i < _collection.Count; i++)
            {
                if (_collection[i].id == elementId)
                {
                    return _collection[i].queuePosition;
                }
            }
            // An id that is not in the queue gets the next free position.
            return QueuePosition;
        } 

        public int GetIndex(int elementId)
        {
            for (int i = 0; i < _collection.Count; i++)
            {
                if (_collection[i].id == elementId)
                {
                    return i;
                }
            }
            return -1;
        }

        public TrainElementSummary GetElement(int elementId)
        {
            int count = _collection.Count;

            for (int i = 0; i < count; i++)
            {
                if (_collection[i].id == elementId)
                {
                    return _collection[i];
                }
            }

            return null;
        }

        public void UpdateQueuePosition()
        {
            int max = -1;

            for (int i = 0; i < _collection.Count; i++)
            {
                if (_collection[i].queuePosition > max)
                {
                    max = _collection[i].queuePosition;
                }
            }
            // Example: positions 0, 3 and 1 give 4; an empty queue gives 0.
            _queuePosition = max + 1;
        }

        /// <summary>
        /// An empty hook; subclasses override it to recompute totals after each queue edit.
        /// </summary>
        public virtual void OnTick()
        {
        }
    }
}
