/*
 * Writes sections of an initialization record to storage and later feeds them back to parse-able
 * maps on demand. ProcessSave stores items, requirements, action times and rewards under
 * "initialization_" plus each map type's name, then strips them from the record. TryToInit reads
 * back under the runtime type name of the object it parses, so that name must match the one used
 * when saving. Each type is parsed once unless it reports IsNeedToInit.
 */
using System;
using System.Collections.Generic;
using Context;
using Records;
using Injection;
using Records.Initialization;
using Pirates.Records;
using UnityEngine;
using MVC;
using System.Linq;

namespace Pirates.Managers
{
    public class InitializationManager : global::Managers.Manager
    {
        [Inject]
        private CacheManager _cacheManager;

        [Inject]
        private StorageDataManager _storageDataManager;

        /// <summary>
        /// Runtime types already parsed by TryToInit; an entry is dropped again when that object
        /// reports IsNeedToInit.
        /// </summary>
        private readonly HashSet<Type> _initedMaps;

        public InitializationManager()
        {
            this._initedMaps = new HashSet<Type>();
        }

        protected override void Initialize()
        {
        }

        public override void Dispose()
        {
        }

        public InitializationRecord ProcessSave(InitializationRecord data)
        {
            this.Save(typeof(ItemsMap).Name, data.items);
            this.Save(typeof(RequirementRecordMap).Name, data.requirements);
            this.Save(typeof(TimeForActionsRecordMap).Name, data.timeForActions);
            this.Save(typeof(RewardRecordMap).Name, data.rewards);

            // After saving, these sections are nulled so the returned record no longer carries
            // what was just written to storage.
            data.requirements = null;
            data.rewards = null;
            data.timeForActions = null;

            // this is here, because items needed only for resources
            data.resourceItems = this.GetResourceItems(data.items);
            data.items = null;

            return data;
        }

        private void Save(string name, object data)
        {
            this._storageDataManager.Set("initialization_" + name, data);
        }

        private object Load<T>(string name)
        {
            Log.Info("need to load "+name+" " + typeof (T));
            return this._storageDataManager.Get<T>("initialization_" + name, default(T));
        }

        public void TryToInit<T>(IParse value)
        {
            Type type = value.GetType();
            if (value.IsNeedToInit)
            {
                // Forgetting the type first lets a reinit request fall through to the load below
                // even if the type was parsed before.
                this._initedMaps.Remove(type);
            }
            if (this._initedMaps.Contains(type))
            {
                return;
            }
            this._initedMaps.Add(type);
            value.Parse(this.Load<T>(type.Name));
        }

        private ItemRecord[] GetResourceItems(ItemRecord[] items)
        {
            if (items == null)
            {
                return new ItemRecord[0];
            }
            List<ItemRecord> temp = new List<ItemRecord>();
            HashSet<int> ids = new HashSet<int>();
            for (int i = 0; i < items.Length; i++)
            {
                ItemRecord item = items[i];
                // Only resource and currency items are kept, and only the first record seen for
                // each id; e.g. ids 5 (resource), 5 (currency), 7 (material) give one item, the
                // first id 5.
                if (item.type == global::Types.ItemTypes.Resource || item.type == global::Types.ItemTypes.Currency)
                {
                    if (!ids.Contains(item.id))
                    {
                        temp.Add(item);
                        ids.Add(item.id);
                    }
                }
            }
            return temp.ToArray();
        }
    }
}
