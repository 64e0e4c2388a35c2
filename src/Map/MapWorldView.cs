/*
 * Bridges MapView's touch input and movement to the world map. While enabled, it subscribes to the
 * touch controller's click and to MapView's MOVE. MOVE is re-raised unchanged. Each click becomes
 * a raycast, and the hit point with z negated is raised as CLICK. On enable it also gathers every
 * MapIslandView child, inactive ones included, and it passes camera moves to MapView.
 */
using System;
using System.Collections.Generic;
using BitBenderGames;
using Locations;
using Pirates;
using Pirates.Managers;
using UnityEngine;

namespace Map
{
    [RequireComponent(typeof (MapView))]
    public class MapWorldView : MonoBehaviour
    {
        private readonly OneListener<Vector3> _clickListener = new OneListener<Vector3>();
        public event Action<Vector3> CLICK
        {
            add { _clickListener.Add(value); }
            remove { _clickListener.Remove(value); }
        }
        
        private readonly OneListener<Vector2> _moveListener = new OneListener<Vector2>();
        public event Action<Vector2> MOVE
        {
            add { _moveListener.Add(value); }
            remove { _moveListener.Remove(value); }
        }
        
        [SerializeField]
        public Canvas UICanvas;

        [SerializeField]
        public Camera Camera;

        public MobileTouchCamera TouchCamera
        {
            // MapView is fetched with GetComponent on each access; RequireComponent keeps one on
            // the object.
            get{ return GetComponent<MapView>().TouchCamera;}
        }

        public MapIslandView[] Views{ get; private set;}

        public void MoveCameraTo(Vector2 world, bool immediately = true)
        {
            GetComponent<MapView>().MoveCameraTo(world, immediately);
        }
        
        /// <summary>
        /// This overload focuses on a transform rather than a position.
        /// </summary>
        public void MoveCameraTo(Transform toTransform)
        {
            GetComponent<MapView>().FocusCameraTo(toTransform);
        }
        
        void OnDisable()
        {
            var view = GetComponent<MapView>();
            view.TouchInputController.OnInputClick -= TouchInputControllerOnOnInputClick;
            view.MOVE -= MapArchipelagoView_MOVE;
        }
        
        void OnEnable()
        {
            var view = GetComponent<MapView>();
            view.TouchInputController.OnInputClick += TouchInputControllerOnOnInputClick;
            view.MOVE += MapArchipelagoView_MOVE;
            // Views is refreshed on each enable and stays null until the first OnEnable.
            Views = view.ObjectsContainer.GetComponentsInChildren<MapIslandView>(true);
        }
        
        void MapArchipelagoView_MOVE(Vector2 position)
        {
            _moveListener.Invoke(position);
        }
        
        void TouchInputControllerOnOnInputClick(Vector3 clickPosition, bool isDoubleClick, bool isLongTap)
        {
            if (TouchCamera != null)
            {
                // The ray uses the touch camera, not the serialized Camera that
                // MapWorldToolTipView uses for projection.
                var ray = TouchCamera.Cam.ScreenPointToRay(clickPosition);

                RaycastHit hit;
                // A click that hits no collider raises nothing, and the double-click and long-tap
                // flags are ignored.
                if (Physics.Raycast(ray, out hit))
                {
                    var point = hit.point;
                    // z is negated to match MapIslandView.HitTest, which builds its footprint from
                    // -position.z; for example, a hit at z 5 is sent as -5.
                    point.z = -point.z;
                    _clickListener.Invoke(point);
                }
            }
        }
    }
}
