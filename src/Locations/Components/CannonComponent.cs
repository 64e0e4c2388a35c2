/*
 * Makes a cannon building's barrel swing on its own. Each LateUpdate eases the view transform's
 * local rotation toward a target, and on arrival it picks a new target, a new speed and a pause. A
 * target is a random offset around a base aim. The base aims between the location's two upper
 * points only when the cannon sits in the centre cell of a 3×3 grid and four or five cells are
 * free of landscape buildings, and otherwise it aims at the world origin. Rotation stops while the
 * drag manager reports this building as dragged.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Utilities;
using Injection;
using Locations.Managers;
using Pirates.Types;
using UnityEngine;
using Utilities.ExtensionsMethods;
using Logger = Common.Utilities.Logger;

namespace Locations.Components
{

    /// <summary>
    /// Пушка
    /// </summary>
    public class CannonComponent : LocationBuildingComponent
    {
        [Inject]
        LocationDragManager locationDragManager;

        [Inject]
        LocationBuildingManager _locationBuildingManager;

        private Transform cannonViewTransform;

        public float CannonAngle
        {
            get { return cannonAngle; }
            set { cannonAngle = value; }
        }
        /// <summary>
        /// Degrees added to the aim yaw; starts at 270 until a view update or an assigned transform
        /// replaces it.
        /// </summary>
        private float cannonAngle = 270;

        /// <summary>
        /// The getter resolves the transform through SetView on first use or after it is destroyed.
        /// The setter also copies a non-null transform's world Y rotation into cannonAngle.
        /// </summary>
        public Transform CannonViewTransform
        {
            get
            {
                if (!cannonViewTransform)
                {
                    SetView();
                }
                return cannonViewTransform;
            }
            set
            {
                cannonViewTransform = value;
                if (value == null)
                {
                    return;
                }

                cannonAngle = CannonViewTransform.rotation.eulerAngles.y;
            }
        }

        /// <summary>
        /// Per-target ranges: a lerp speed factor of 1–3, a random offset of ±25 degrees, arrival
        /// within 1 degree, and a pause of 0.1–1 second.
        /// </summary>
        private float minSpeed = 1, maxSpeed = 3;
        private float minAngle = -25, maxAngle = 25;
        private float thresholdAngle = 1;
        private float minDelay = .1f, maxDelay = 1;

        private float currentSpeed;
        private float timer;

        private bool isRotate = true;
        private Vector3 commandCenterPosition = Vector3.zero;

        private BuildingAnimationComponent _buildingAnimationComponent;
        private Vector3? _targetPoint;

        public Vector3 CommandCenterWorldPosition
        {
            get
            {
                return commandCenterPosition;
            }
            set
            {
                commandCenterPosition = value;
            }
        }

        private int _totalZoneQuantity = 9;

        /// <summary>
        /// Nine cells minus the number of landscape buildings, so five landscapes leave 4.
        /// </summary>
        private int FreeSectors
        {
            get
            {
                List<LocationBuilding> landscapes = _locationBuildingManager.GetByType(BuildingType.Landscape);
                int usedZone = landscapes == null ? 0 : landscapes.Count;

                return _totalZoneQuantity - usedZone;
            }
        }

        private int _sectorsQuantity = 3;
        private int _sectorsSize;

        /// <summary>
        /// Integer division by the cell size gives the grid cell, which is then mapped to a sector.
        /// With width 30 the cells are 10 wide, so position (15, 12) gives cell (1, 1), which is
        /// sector 2. A cell outside 0–2 makes the indexer throw KeyNotFoundException, and the
        /// result is 0 before the dictionary exists.
        /// </summary>
        private int CurrentSector
        {
            get
            {
                Point p;
                p = new Point();
                p.x = (int)(LocationBuilding.PositionF.x / _sectorsSize);
                p.y = (int)(LocationBuilding.PositionF.y / _sectorsSize );

                return _pointToSector != null ? _pointToSector[p] : 0;
            }
        }

        private Dictionary<Point, int> _pointToSector; 

        private Quaternion _targetRotation = Quaternion.identity;

        protected override void Initialize()
        {
            currentSpeed = Random.Range(minSpeed, maxSpeed);
            _targetRotation = GetRandomAngle();

            if (locationDragManager != null)
            {
                locationDragManager.START_DRAG += LocationDragManagerOnStartDrag;
                locationDragManager.STOP_DRAG += LocationDragManagerOnStopDrag;
            }

            if (LocationBuilding)
            {
                LocationBuilding.VIEW_UPDATED += HandleVIEW_UPDATED;
            }

            _sectorsSize = Location.Size.width / _sectorsQuantity;

            InitializeDictionary();
        }

        private void InitializeDictionary()
        {
            if (_pointToSector != null)
            {
                return;
            }
                
            // The centre cell (1, 1) is sector 2, the only sector GetTarget reacts to.
            _pointToSector = new Dictionary<Point, int>
            {
                {new Point {x = 0, y = 0}, 7},
                {new Point {x = 1, y = 0}, 6},
                {new Point {x = 2, y = 0}, 5},
                {new Point {x = 0, y = 1}, 4},
                {new Point {x = 1, y = 1}, 2},
                {new Point {x = 2, y = 1}, 8},
                {new Point {x = 0, y = 2}, 3},
                {new Point {x = 1, y = 2}, 1},
                {new Point {x = 2, y = 2}, 9}
            };
        }

        public override void Dispose()
        {
            if (locationDragManager != null)
            {
                locationDragManager.START_DRAG -= LocationDragManagerOnStartDrag;
                locationDragManager.STOP_DRAG -= LocationDragManagerOnStopDrag;
            }

            if (LocationBuilding)
            {
                LocationBuilding.VIEW_UPDATED -= HandleVIEW_UPDATED;
            }
        }

        /// <summary>
        /// Needs sector 2, four or five free cells and both upper points. It then aims halfway
        /// between the two points' X values, using the right point's Y and Z, so left x 0 and right
        /// x 10 give x 5. Every other case returns the origin.
        /// </summary>
        Vector3 GetTarget
        {
            get
            {
                if (CurrentSector == 2 &&
                    FreeSectors >= 4 &&
                    FreeSectors <= 5)
                {
                    if (Location.UpRightPoint == null ||
                        Location.UpLeftPoint == null)
                    {
                        return Vector3.zero;
                    }

                    Vector3 rightPoint = Location.UpRightPoint.Value;
                    Vector3 leftPoint = Location.UpLeftPoint.Value;

                    Vector3 target = new Vector3 {x = leftPoint.x + (rightPoint.x - leftPoint.x) / 2, y = rightPoint.y, z = rightPoint.z};

                    return target;
                }

                return Vector3.zero;
            }
        }

        private void HandleVIEW_UPDATED(LocationObject obj)
        {
            SetView();

            // After a view change the offset comes from the new view's AxisOffset, or stays
            // unchanged when there is no view.
            cannonAngle = LocationBuilding.LocationObjecView
                ? LocationBuilding.LocationObjecView.AxisOffset
                : cannonAngle;
        }

        /// <summary>
        /// Prefers the view's Axis transform. Otherwise it takes the first model child whose name
        /// contains "Root" and uses that child's first child. If any step is missing, the cached
        /// transform stays unchanged.
        /// </summary>
        private void SetView()
        {
            if (LocationBuilding &&
                LocationBuilding.LocationObjecView &&
                LocationBuilding.LocationObjecView.Axis)
            {
                cannonViewTransform = LocationBuilding.LocationObjecView.Axis;
                return;
            }

            if (!LocationBuilding ||
                !LocationBuilding.LocationObjecView ||
                !LocationBuilding.LocationObjecView.Model ||
                LocationBuilding.LocationObjecView.Model.transform.childCount == 0)
            {
                return;
            }

            _buildingAnimationComponent = LocationBuilding.BuildingAnimationComponent;

            Transform animationRoot = null;
            for (int i = 0; i < LocationBuilding.LocationObjecView.Model.transform.childCount; i++)
            {
                Transform child = LocationBuilding.LocationObjecView.Model.transform.GetChild(i);
                if (child.gameObject.name.Contains("Root"))
                {
                    animationRoot = child;
                    break;
                }
            }          

            if (!animationRoot || animationRoot.childCount == 0)
            {
                return;
            }

            animationRoot = animationRoot.GetChild(0);

            cannonViewTransform = animationRoot;
        }


        void LateUpdate()
        {
            RotationHandler();
        }

        private void RotationHandler()
        {
            if (CannonViewTransform == null || !isRotate || timer > Time.time)
            {
                return;
            }

            // An identity target counts as no target yet, so one is chosen and the pause starts
            // before any turning.
            if (_targetPoint == null &&                 
                _targetRotation == Quaternion.identity)
            {
                _targetRotation = GetRandomAngle();
                currentSpeed = Random.Range(minSpeed, maxSpeed);
                timer = Time.time + Random.Range(minDelay, maxDelay);
                return;
            }

            float angle = Quaternion.Angle(CannonViewTransform.localRotation, _targetRotation);
            // On arrival the next target, speed and pause are chosen, and the lerp below already
            // heads toward the new target in this frame.
            if (angle.EqualsThreshold(0, thresholdAngle))
            {
                currentSpeed = Random.Range(minSpeed, maxSpeed);
                _targetRotation = GetRandomAngle();
                timer = Time.time + Random.Range(minDelay, maxDelay);
            }

            // Each frame the lerp covers deltaTime × speed of the remaining angle, so the motion
            // slows near the target and needs the threshold to finish. At speed 2 with 0.016 s
            // frames, it covers about 3.2% per frame.
            CannonViewTransform.localRotation = Quaternion.Lerp(CannonViewTransform.localRotation, _targetRotation, Time.deltaTime * currentSpeed);
        }

        private Quaternion GetAngleToTarget(Vector3 target)
        {
            // Keeps only the yaw from the cannon toward the target, adds cannonAngle and puts the
            // sum on Z, so yaw 30 with cannonAngle 270 gives Z 300.
            Quaternion targetRot = Quaternion.LookRotation(target - transform.position);
            return Quaternion.Euler(0, 0, targetRot.eulerAngles.y + cannonAngle);
        }

        private Quaternion GetRandomAngle()
        {
            CommandCenterWorldPosition = GetTarget;

            Vector3 angle = GetAngleToTarget(CommandCenterWorldPosition).eulerAngles;
            // Z 300 with a random offset of 10 gives 490 degrees, the same rotation as 130.
            return Quaternion.Euler(0, 0, angle.z + Random.Range(minAngle, maxAngle) + 180);
        }

        private void LocationDragManagerOnStartDrag(DragBuilding[] dragBuildings)
        {
            if (dragBuildings == null ||
                LocationObject == null)
            {
                return;
            }

            // Only entries whose building is this object change the flag.
            foreach (DragBuilding dragBuilding in dragBuildings.Where(dragBuilding => dragBuilding.building == LocationObject))
            {
                isRotate = false;
            }
        }

        private void LocationDragManagerOnStopDrag(DragBuilding[] dragBuildings)
        {
            if (dragBuildings == null ||
                LocationObject == null)
            {
                return;
            }

            foreach (DragBuilding dragBuilding in dragBuildings.Where(dragBuilding => dragBuilding.building == LocationObject))
            {
                isRotate = true;
            }
        }
    }
}
