/*
 * Tracks live bullets in a list indexed by bullet id, reusing the ids of removed bullets through a
 * stack of free slots. Each Add asks the factory for a bullet, gives it the next free id and the
 * damage id, and stores it at that index. Remove blanks the slot, frees the id and returns the
 * bullet to the factory. Dispose returns every remaining bullet and resets both containers, so ids
 * start again from 0.
 */
using System.Collections.Generic;
using Common.Data;
using Locations.Battle;
using Locations.Logics;
using Locations.PathSearchers;
using Locations.Supports;
using UnityEngine;

namespace Locations.Managers
{
    public class LocationBulletManager : LocationManager
    {
        [Injection.Inject]
        private LocationObjectFactory _factory;

        private readonly List<LocationBullet>              _collection = new List<LocationBullet>(64);
        /// <summary>
        /// Ids of removed bullets; each id here has a null slot in _collection.
        /// </summary>
        private readonly Stack<int>                        _free       = new Stack<int>(64);

        public LocationBullet Add(int damageId, Vector3 position)
        {
            var bullet = AddInternal<LocationBullet>(damageId);

            // The particle is stopped and inactive while the bullet moves, then cleared and
            // played, so it starts fresh at the new position.
            bullet.StopParticle();
            bullet.SetActiveParticle(false);
            bullet.position = position;
            bullet.SetActiveParticle(true);
            bullet.ClearParticle();
            bullet.PlayParticle();

            return bullet;
        }

        public LocationBullet Add(int damageId)
        {
            var bullet = AddInternal<LocationBullet>(damageId);
            return bullet;
        }

        public T Add<T>(int damageId) where T : LocationBullet
        {
            return AddInternal<T>(damageId);
        }

        public void Remove(LocationBullet bullet)
        {
            RemoveFromCollection(bullet);
            _factory.Dispose(bullet);
        }

        public override void Dispose()
        {
            DisposeAll();
            base.Dispose();
        }

        /// <summary>
        /// Reuses the last freed id, or else appends. Three adds give ids 0, 1 and 2; removing 1
        /// leaves Count at 2, and the next add takes id 1 back.
        /// </summary>
        private int FreeObjectId()
        {
            return _free.Count > 0 ? _free.Pop() : _collection.Count;
        }

        private T AddInternal<T>(int damageId) where T : LocationBullet
        {
            var bullet = (LocationBullet)_factory.Instantiate<T>();
            bullet.SetContent(FreeObjectId(), damageId);

            InsertToCollection(bullet);
            return bullet as T;
        }
        
        public int Count {get { return _collection.Count - _free.Count; }}

        private void InsertToCollection(LocationBullet bullet)
        {
            // A new id always equals the list length, so it is appended; a reused id fills its
            // null slot.
            if (bullet.Id >= _collection.Count)
            {
                _collection.Add(bullet);
            }
            else
            {
                _collection[bullet.Id] = bullet;
            }
        }

        private void RemoveFromCollection(LocationBullet bullet)
        {
            _free.Push(bullet.Id);
            _collection[bullet.Id] = null;
        }

        private void DisposeAll()
        {
            foreach (var bullet in _collection)
            {
                if (bullet != null)
                {
                    _factory.Dispose(bullet);
                }
            }

            _collection.Clear();
            _free.Clear();
        }
    }
}
