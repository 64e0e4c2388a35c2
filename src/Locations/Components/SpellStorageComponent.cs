/*
 * Keeps a per-spell count for a storage building, a running Owned total across all spells, and ADD
 * and REMOVE events raised after each change. Add and Remove look up the entry by spell id in a
 * plain list, creating it on the first Add, and keep Owned in step with the per-entry quantities.
 * Collection builds a fresh id-sorted view that adds each spell's research level from
 * LevelManager. Total and Available read capacity from the building's current level data.
 */
using Common.Data;
using Pirates.Managers;
using Pirates.Types;
using System.Collections.Generic;
using System.Linq;
using System;
using Locations.Logics;

namespace Locations.Components
{
    public class SpellStorageComponent : LocationBuildingComponent, ISpellStorage
    {
        [Injection.Inject]
        private LevelManager _levelManager = null;

        public event Action<int, int> ADD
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
        private OneListener<int, int> _add = new OneListener<int, int>();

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

        /// <summary>
        /// Holds one entry per spell id; Add creates the entries and only RemoveAll drops them.
        /// </summary>
        private List<ItemQuantity> _collection = null;

        /// <summary>
        /// The sum of all quantities, kept in step by Add, Remove and RemoveAll.
        /// </summary>
        private int _owned = 0;

        private int _total = 0;

        public SpellStorageComponent()
        {
            _collection = new List<ItemQuantity>();
        }

        public override void Dispose()
        {
            // Clearing runs first, so REMOVE is raised for every held spell before the base
            // Dispose runs.
            RemoveAll();

            base.Dispose();
        }

        public List<ItemQuantity> CollectionWithoutLevel
        {
            get
            {
                return _collection;
            }
        }

        public List<IdLevelQuantity> Collection
        {
            get
            {
                // A new list is built on every read, so edits to it do not reach the stored
                // entries.
                List<IdLevelQuantity> collection = new List<IdLevelQuantity>();

                IOrderedEnumerable<ItemQuantity> sortedCollection = _collection.OrderBy(x => x.id);

                foreach (var iQuantity in sortedCollection)
                {
                    var data = new IdLevelQuantity();
                    data.id = iQuantity.id;
                    data.quantity = iQuantity.quantity;
                    data.level = _levelManager.GetLevel(ResearchType.Spell, iQuantity.id);

                    collection.Add(data);
                 }

                 return collection;
            }
        }

        public int Owned
        {
            get
            {
                return _owned;
            }
        }

        public int Total
        {
            get
            {
                return LocationBuilding.BuildingLevelInfo.capacity;
            }
        }

        /// <summary>
        /// Capacity from the building's level data minus the spells owned.
        /// </summary>
        public int Available
        {
            get
            {
                return Total - _owned;
            }
        }

        public int ObjectId
        {
            get
            {
                return LocationObject.Id;
            }
        }

        public void Add(int spellId, int count = 1)
        {
            // Zero or negative counts are ignored and raise no event.
            if (count <= 0)
            {
                return;
            }

            var element = _collection.Find(item =>
            {
                return item.id == spellId;
            });

            if (element == null)
            {
                element = new ItemQuantity();
                element.id = spellId;
                _collection.Add(element);
            }

            element.quantity += count;
            _owned += count;

            _add.Invoke(spellId, count);
        }

        public void Remove(int spellId, int count = 1)
        {
            if (count <= 0)
            {
                return;
            }

            var element = _collection.Find(item =>
            {
                return item.id == spellId;
            });

            // An unknown spell id leaves the counts untouched, but REMOVE below still fires with
            // the requested count. An entry whose quantity reaches zero stays in the list.
            if (element != null)
            {
                element.quantity -= count;
                _owned -= count;
            }

            _remove.Invoke(spellId, count);
        }

        public int GetCount(int spellId)
        {
            var element = _collection.Find(item =>
            {
                return item.id == spellId;
            });

            if (element != null)
            {
                return element.quantity;
            }

            return 0;
        }

        public void RemoveAll()
        {
            // REMOVE fires once per entry, with its full quantity, before the list is cleared.
            foreach (var item in _collection)
            {
                _remove.Invoke(item.id, item.quantity);
            }

            _collection.Clear();

            _owned = 0;

            _total = 0;
        }
    }
}
