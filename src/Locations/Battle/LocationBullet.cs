/*
 * Bullet object for location battles. SetContent binds an id and a damage record from
 * FightsDataRecordMap and loads that record's prefab as the view. The particle methods forward
 * Stop, Play, Clear or SetActive to each ResimulateParticleComponent found on the view and its
 * children.
 */
using System.Collections.Generic;
using Injection;
using Locations.Components;
using Locations.Managers;
using Records.Initialization;
using UnityEngine;

namespace Locations.Battle
{
    public class LocationBullet : LocationObject
    {
        #region Helpers

        /// <summary>
        /// One scratch list shared by all bullets, so no list is allocated per call; each particle
        /// method clears and refills it, so its contents are valid only during that call.
        /// </summary>
        static readonly List<ResimulateParticleComponent> HelpList = new List<ResimulateParticleComponent>();

        #endregion

        [Inject]
        private FightsDataRecordMap _fightDataRecordMap;

        private DamageRecord _damage;

        private int _damageId;

        #region Location

        /// <summary>
        /// Hides the base position and maps it straight to the transform's world position.
        /// </summary>
        public new Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        #endregion

        public void SetContent(int id,int damageId)
        {
            Id = id;
            _damageId = damageId;
            // The damage id is kept even when no record is found; the view is loaded only for a
            // record whose prefab path is not empty.
            _damage = _fightDataRecordMap.GetDamageById(damageId);
            if (_damage != null && !string.IsNullOrEmpty(_damage.prefab))
            {
                LoadView(_damage.prefab);
            }
        }

        public void StopParticle()
        {
            if (_view != null)
            {
                HelpList.Clear();
                _view.GetComponents(HelpList);
                // The true argument makes the search include components on inactive children as
                // well.
                _view.GetComponentsInChildren(true,HelpList);
                for(int i=0;i<HelpList.Count;i++)
                {
                    HelpList[i].Stop();
                }
            }
        }

        public void PlayParticle()
        {
            if (_view != null)
            {
                HelpList.Clear();
                _view.GetComponents(HelpList);
                _view.GetComponentsInChildren(true, HelpList);
                for (int i = 0; i < HelpList.Count; i++)
                {
                    HelpList[i].Play();
                }
            }
        }

        public void ClearParticle()
        {
            if (_view != null)
            {
                HelpList.Clear();
                _view.GetComponents(HelpList);
                _view.GetComponentsInChildren(true, HelpList);
                for (int i = 0; i < HelpList.Count; i++)
                {
                    HelpList[i].Clear();
                }
            }
        }

        public void SetActiveParticle(bool value)
        {
            if (_view != null)
            {
                HelpList.Clear();
                _view.GetComponents(HelpList);
                _view.GetComponentsInChildren(true, HelpList);
                for (int i = 0; i < HelpList.Count; i++)
                {
                    HelpList[i].SetActive(value);
                }
            }
        }

        public DamageRecord DamageInfo => _damage;

        public int DamageId => _damageId;
    }
}
