/*
 * Island object on the world map. It caches its required MapSelectedItemController on first access
 * and tests whether a map point falls within its rectangular footprint.
 */
using System;
using MVC.Unity;
using Unitilities.CacheMono;
using UnityEngine;

namespace Map
{
    [RequireComponent(typeof (MapSelectedItemController))]
    [ExecuteInEditMode]
    public class MapIslandView : CacheMono, IDisposable
    {
        [SerializeField]
        public int Id;

        private MapSelectedItemController _selectedItem;

        public MapSelectedItemController SelectedItem
        {
            get
            {
                if (_selectedItem == null)
                {
                    _selectedItem = GetComponent<MapSelectedItemController>();
                }

                return _selectedItem;
            }
        }

        public bool HitTest(Vector3 point)
        {
            var scale = transform.localScale;
            var position = transform.localPosition;
            // The footprint is centred on the local position in the x/z plane, sized by the scale,
            // with z negated to match the negated click point from MapWorldView. For example,
            // position (10,0,5) and scale (4,1,2) give x from 8 to 12 and y from -6 to -4.
            var rect = new Rect(position.x - scale.x/2, -position.z - scale.z/2, scale.x, scale.z);
            return rect.Contains(new Vector2(point.x, point.z));
        }

        public virtual void Dispose()
        {
        
        }
    }
}
