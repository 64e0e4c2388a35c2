/*
 * Keeps the hero unit of a hero house walking around that house. A shuffled list of perimeter
 * points is built from the house size. Each time the unit's mover finishes a path, a random point
 * is picked, offset by the house position (or by the building passed to SetHeroHome), and the path
 * finder is asked for a route to it. Dragging the house pauses this loop until the drop, and
 * healing stops it from choosing new points. A house still at level 0 gets its unit only when a
 * change event shows a non-zero level.
 */
using System.Collections.Generic;
using System.Linq;
using Locations.Logics;
using MVC;
using Net.Summary;
using Pirates.Managers;
using Pirates.Records;
using UnityEngine;
using Debug = System.Diagnostics.Debug;
using Locations.Managers;

namespace Locations.Components
{
    public class HeroHouseComponent : LocationBuildingComponent, IResearchPause
    {
        [Injection.Inject]
        private LocationUnitManager _locationUnitManager;
        [Injection.Inject]
        private UnitRecordMap _unitRecordMap;
        [Injection.Inject]
        private LevelManager _levelManager;
        [Injection.Inject]
        private LocationDragManager _locationDragManager;
        [Injection.Inject]
        private LocationPathFinderManager _locationPathFinderManager;
        [Injection.Inject]
        private LocationGeodataManager _geodataManager;
        [Injection.Inject]
        private LocationEffectLogic _effectLogic;
        [Injection.Inject]
        private CoordinateConverter _coordinateConverter;
        [Injection.Inject]
        private HeroTreatmentLogic _heroTreatmentLogic;
        /// <summary>
        /// The hero unit on the location. It is null until SetOrUpdateUnit creates it and again
        /// after RemoveUnit. AnimationControllerValue needs it to exist.
        /// </summary>
        private LocationUnit _locationUnit;
        private UnitAnimationComponent _animatoComponent;
      
        /// <summary>
        /// Флаг того, что здание перетаскивается юзером.
        /// В таких случаях необходимо останавливать персонажа.
        /// </summary>
        private bool _isDrag = false;

        /// <summary>
        /// When true, a finished path does not lead to a new target, so the unit stays where it
        /// stopped. SendHeroToHeal sets it; the methods that restart movement clear it.
        /// </summary>
        private bool _isHeal = false;

        /// <summary>
        /// Список точек, по которым будет перемещаться юнит.
        /// </summary>
        private readonly List<PointF> _points = new List<PointF>();

        /// <summary>
        /// Used by the point shuffles and by picking a point index. The wait delay and the
        /// animation choice use UnityEngine.Random instead.
        /// </summary>
        private readonly System.Random _random = new System.Random();
        /// <summary>
        /// Backing value of AnimationControllerValue.
        /// </summary>
        private bool _moverComponentActive;
        /// <summary>
        /// Counts consecutive failed path searches in SetHeroNewTarget. It goes back to 0 when a
        /// path is found or when the count reaches the number of points.
        /// </summary>
        private int _pathRetries;

        /// <summary>
        /// Мин. время, которое юнит "проводит" у точки, прежде чем переместиться к следующей.
        /// </summary>
        private float _minTime = 1;

        /// <summary>
        /// Макс. время, которое юнит "проводит" у точки, прежде чем переместиться к следующей.
        /// </summary>
        private float _maxTime = 3;

        /// <summary>
        /// Класс здания на локации
        /// </summary>
        private int _size;
        /// <summary>
        /// Once SetHeroHome sets this, target points are taken relative to this building instead of
        /// the unit's own house.
        /// </summary>
        private LocationBuilding _sendaHouse = null;

        /// <summary>
        /// Static buffer shared by every instance. It is cleared before each path search and handed
        /// to the path finder to fill.
        /// </summary>
        private static readonly List<Point> TempPointList = new List<Point>(16);
        private static readonly PointF TempPoint = new PointF(0, 0);

        /// <summary>
        /// Устанавливает точки, по которым будет перемещаться юнит в доме.
        /// </summary>
        protected override void Initialize()
        {
            // Read once here and used by SetPoints for the perimeter size.
            _size = LocationBuilding.SquareSize;

            SetPoints();

            if (LocationUnit != null && LocationUnit.Mover != null)
            {
                LocationUnit.Mover.OnEndPath += LocationUnitMoverOnEndPath;
                // Called right away so the unit starts with a target instead of waiting for its
                // first path end.
                LocationUnitMoverOnEndPath(LocationUnit);
            }

            if (_locationDragManager)
            {
                _locationDragManager.DRAG += OnBuildingDrag;
                _locationDragManager.STOP_DRAG += HandleSTOP_DRAG;
            }

            // A house at level 0 gets no unit now. BuildingChange spawns it once the level becomes
            // non-zero.
            if (LocationObject.Level == 0)
            {
                LocationObject.CHANGE += BuildingChange;
            }
        }

        private void SetPoints()
        {
            _points.Clear();

            // Each house square is split into 8 steps. Example: _size 2 gives side 16, so each
            // edge gets 16 steps of 0.125 running from 0 to 1.875. That makes 64 points in total,
            // with the corners appearing twice.
            int side = _size * 8;

            // subdivide each side into 8-unit grid squares (so here x coords)..
            for (float i = 0; i < side; ++i)
            {
                _points.Add(new PointF(i / 8, 0));
                _points.Add(new PointF(i / 8, (side - 1f) / 8));
            }

            // and y coords.
            for (float i = 0; i < side; ++i)
            {
                _points.Add(new PointF(0, i / 8));
                _points.Add(new PointF((side - 1f) / 8, i / 8));
            }

            // shuffle point list.
            for (int i = _points.Count; i > 1;)
            {
                int j = _random.Next(i);
                PointF p = _points[--i];
                _points[i] = _points[j];
                _points[j] = p;
            }
        }


        /// <summary>
        /// Устанавливает юнита в домик, либо обновляет, если уже был добавлен.
        /// </summary>
        private void SetOrUpdateUnit()
        {
            // UpdateUnit sets HeroInfo before calling this. Without it, the exception is logged
            // and nothing changes.
            if (this.HeroInfo == null)
            {
                Log.Exception(new System.NullReferenceException());
                return;
            }

            var building = this.LocationBuilding;

            if (building == null)
            {
                Log.Exception(new System.NullReferenceException());
                return;
            }

            // An existing unit keeps its id and only gets the new unit id and level. Otherwise a
            // new unit is placed SquareSize to the right and SquareSize / 2 up from the house
            // position. That is integer division, so size 3 gives an offset of 1.
            if (_locationUnit != null)
            {
                _locationUnit.SetContent(_locationUnit.Id, this.HeroInfo.unitId, this.HeroInfo.level);
            }
            else
            {
                _locationUnit = _locationUnitManager.Add(this.HeroInfo.unitId, this.HeroInfo.level,
                    building.Position.x + building.SquareSize, building.Position.y + building.SquareSize / 2);
            }

            if (_locationUnit == null)
            {
                Log.Exception(new System.NullReferenceException());
                return;
            }

            // The first target adds 1 to both axes and uses SquareSize / 2f. For size 3, that
            // means offsets of 4 and 2.5 from the house position, converted to world coordinates.
            _locationUnit.Mover.SetTarget(
                _coordinateConverter.LogicToGameWorldPoint(new PointF(building.PositionF.x + 1 + building.SquareSize,
                    building.PositionF.y + 1 + building.SquareSize / 2f)), true);

            _animatoComponent = _locationUnit.GetComponent<UnitAnimationComponent>();
            // Picks a random perimeter point at once (unless healing). The subscription below then
            // makes every later path end pick another one.
            LocationUnitMoverOnEndPath(_locationUnit);
            if (_locationUnit.Mover != null)
            {
                _locationUnit.Mover.OnEndPath += LocationUnitMoverOnEndPath;
            }
        }

        /// <summary>
        /// Обновляет модель юнита.
        /// </summary>
        /// <param name="heroInfo"></param>
        public void UpdateUnit(HeroInfoSummary heroInfo)
        {
            this.HeroInfo = heroInfo;
            SetOrUpdateUnit();
        }

        /// <summary>
        /// Удаляет юнита с локации.
        /// </summary>
        public void RemoveUnit()
        {
            if (_locationUnit != null)
            {
                _locationUnit.Dispose();
                _locationUnit = null;
            }
        }

        /// <summary>
        /// Обрабатывает событие начала перемещения здания.
        /// </summary>
        /// <param name="dragBuildings">Перемещаемые здания</param>
        private void OnBuildingDrag(DragBuilding[] dragBuildings)
        {
            // While the own house is dragged, the end-of-path handler is detached so the unit does
            // not keep heading for points relative to a moving house.
            if (DragBuilding.Contains(dragBuildings, LocationBuilding))
            {
                _isDrag = true;
               if (_locationUnit != null)
                   _locationUnit.Mover.OnEndPath -= LocationUnitMoverOnEndPath;
            }
        }

        /// <summary>
        /// Обрабатывает событие окончания перемещения здания.
        /// </summary>
        /// <param name="dragBuildings">Перемещаемые здания</param>
        private void HandleSTOP_DRAG(DragBuilding[] dragBuildings)
        {
            if (!DragBuilding.Contains(dragBuildings, LocationBuilding))
            {
                return;
            }

            // If the drop spot is marked unavailable, the handler stays detached and _isDrag stays
            // true.
            GeodataComponent gd = LocationObject.GetComponent<GeodataComponent>();
            if (gd != null && !gd.Available)
            {
                return;
            }

            // The new target is chosen before _isDrag is cleared, so this first move after a drop
            // starts with zero delay.
            if (_locationUnit != null)
            {
                _locationUnit.Mover.OnEndPath += LocationUnitMoverOnEndPath;
                SetHeroNewTarget(_locationUnit);
            }
            _isDrag = false;
        }

        /// <summary>
        /// Выполняется при выполнении юнитом своей задачи - перемещения до указанной точки.
        /// </summary>
        /// <param name="unit">юнит.</param>
        private void LocationUnitMoverOnEndPath(LocationUnit unit)
        {
            if (!_isHeal)
                SetHeroNewTarget(unit);
        }

        /// <summary>
        /// Отправляет юнита к случайной точке в домике.
        /// </summary>
        /// <param name="unit">юнит.</param>
        private void SetHeroNewTarget(LocationUnit unit)
        {
            // Points are relative to a building. Adding its position turns them into location
            // coordinates. Example: point (1.875, 0.5) with the house at (10, 20) targets (11.875,
            // 20.5).
            PointF pt = _points[_random.Next(_points.Count)];

            PointF newPosition = pt;

            // Если герой вышел из дома, устанавливаем позицию в соответствии с позицией текущего дома
            if (_sendaHouse == null)
            {
                newPosition += LocationBuilding.PositionF;
            }
            else
            {
                newPosition += _sendaHouse.PositionF;
            }

            TempPointList.Clear();
            // A null result means the path finder found no route.
            List<Point> path = _locationPathFinderManager.Find(unit.PositionF, newPosition, TempPointList);
            if (path != null)
            {
                _pathRetries = 0;
                // Turns the mover back on if ShowHeroIdle had turned it off.
                if (!AnimationControllerValue)
                    AnimationControllerValue = true; 
                
                // The unit waits a random 1 to 3 seconds before following the path, except right
                // after a drag, where the delay is 0.
                unit.Mover.SetPathAndDelay(path, newPosition, _isDrag ? 0 : UnityEngine.Random.Range(_minTime, _maxTime));

                if (_animatoComponent)
                {
                    // Integer Range(1, 3) returns 1 or 2, so each of the two animations is chosen
                    // about half the time.
                    if (UnityEngine.Random.Range(1, 3) % 2 == 0)
                        _animatoComponent.IdleFun();
                    else
                        _animatoComponent.Attack();
                }
            }
            else if (++_pathRetries < _points.Count)
            {
                // если по такому пути не попадаем, пытаемся найти другой путь.
                LocationUnitMoverOnEndPath(unit);
            }
            else
            {
                // Retries run recursively through LocationUnitMoverOnEndPath, so none happen while
                // healing. After as many failed searches as there are points (64 for a size-2
                // house), the counter resets and no target is set.
                _pathRetries = 0;
            }
        }

        /// <summary>
        /// Вызывается при событии завершения строительства домика.
        /// </summary>
        /// <param name="locationobject">ссылка на построенный домик.</param>
        private void BuildingChange(LocationObject locationobject)
        {
            // сносим обработчик с этого события.
            if (LocationObject.Level != 0)
            {
                // Detaches itself first so the unit is created only once.
                LocationObject.CHANGE -= BuildingChange;
                SetOrUpdateUnit();
            }
        }

        /// <summary>
        /// Enables or disables the unit's mover. Turning it off also plays the Idle animation.
        /// </summary>
        private bool AnimationControllerValue
        {
            get { return _moverComponentActive; }
            set
            {
                _moverComponentActive = value;
                _locationUnit.Mover.enabled = _moverComponentActive;
                if (_animatoComponent && !_moverComponentActive)
                    _animatoComponent.Idle();
            }
        }

        public HeroInfoSummary HeroInfo { get; private set; }

        public LocationUnit LocationUnit
        {
            get { return _locationUnit; }
        }

        /// <summary>
        /// Returns the record for the hero's unit id when HeroInfo is known, otherwise the first
        /// record listed for the house's building id. It is null when there is no building.
        /// </summary>
        public UnitRecord UnitRecord
        {
            get
            {
                UnitRecord unitRecord = null;
                var building = this.LocationBuilding;
                if (building != null)
                {
                    if (this.HeroInfo != null)
                    {
                        unitRecord = _unitRecordMap.GetById(this.HeroInfo.unitId);
                    }
                    else
                    {
                        unitRecord = _unitRecordMap.GetUnitsRecordsByBuildingId(building.BuildingInfo.id).FirstOrDefault();
                    }
                }
                return unitRecord;
            }
        }

        /// <summary>
        /// Returns 0 unless a unit exists and the treatment logic has an entry for this object's
        /// id.
        /// </summary>
        public float RemainingTime
        {
            get
            {
                float time = 0;
                if (_locationUnit != null)
                {
                    TreatmentComponent treatment = _heroTreatmentLogic.Get(LocationObject.Id);
                    if (treatment != null)
                        time = treatment.RemainingTime;
                }

                return time;
            }
        }

        /// <summary>
        /// Clears the healing flag, re-enables the mover and picks a target right away.
        /// </summary>
        public void SendHeroToDefend()
        {
            _isHeal = false;
            AnimationControllerValue = true;
            SetHeroNewTarget(_locationUnit);
        }

        /// <summary>
        /// Only sets the flag. The current path still finishes, but its end no longer leads to a
        /// new target.
        /// </summary>
        public void SendHeroToHeal()
        {
            _isHeal = true;
        }

        /// <summary>
        /// Gives the same result as SendHeroToDefend, which clears the flag again.
        /// </summary>
        public void SendHeroToPositionBeforeHeal()
        {
            _isHeal = false;
            SendHeroToDefend();
        }
        
        /// <summary>
        /// Detaches the handlers and removes the unit from the manager by its id. The unit is
        /// removed only when it has a mover.
        /// </summary>
        public override void Dispose()
        {
            if (_locationUnit != null && _locationUnit.Mover != null)
            {
                _locationUnit.Mover.OnEndPath -= LocationUnitMoverOnEndPath;

                // remove unit from manager
                _locationUnitManager.Remove(_locationUnit.Id);
            }

            if (_locationDragManager != null)
            {
                _locationDragManager.DRAG -= OnBuildingDrag;
                _locationDragManager.STOP_DRAG -= HandleSTOP_DRAG;
                _locationDragManager = null;
            }

            _locationUnitManager = null;
            _unitRecordMap = null;
            _levelManager = null;
            _isDrag = false;
        }

        /// <summary>
        /// Устанавливает точки, по которым будет перемещаться юнит в доме.
        /// </summary>
        public void SetHeroHome(LocationBuilding building)
        {
            // Same perimeter build and shuffle as SetPoints, but sized by the given building,
            // which must not be null. After this call, every target is relative to that building.
            _points.Clear();
            _sendaHouse = building;

            _sendaHouse = building;

            int side = _sendaHouse.SquareSize;
            side = side * 8;

            // subdivide each side into 8-unit grid squares (so here x coords)..
            for (float i = 0; i < side; ++i)
            {
                _points.Add(new PointF(i / 8, 0));
                _points.Add(new PointF(i / 8, (side - 1f) / 8));
            }

            // and y coords.
            for (float i = 0; i < side; ++i)
            {
                _points.Add(new PointF(0, i / 8));
                _points.Add(new PointF((side - 1f) / 8, i / 8));
            }

            // shuffle point list.
            for (int i = _points.Count; i > 1;)
            {
                int j = _random.Next(i);
                PointF p = _points[--i];
                _points[i] = _points[j];
                _points[j] = p;
            }

        }

        /// <summary>
        /// Телепортируем героя рядом и устанавливаем нового твргета
        /// </summary>
        public void SetHeroPosition(PointF campPositionNearSedna)
        {
            // Detaches the end-of-path handler, ends the current path and places the unit at the
            // given point. Nothing here attaches the handler again.
            _locationUnit.Mover.OnEndPath -= LocationUnitMoverOnEndPath;
            _locationUnit.Mover.FinishPath();
            _locationUnit.Mover.SetUnitToTargetPoint(campPositionNearSedna);

            if (!_sendaHouse)
            {
                return;
            }
            // The target is the building position shifted by its size on both axes, plus 2 more on
            // y. Example: size 2 at (10, 20) gives (12, 24).
            var HeroTarget = _coordinateConverter.LogicToGameWorldPoint(new PointF(_sendaHouse.PositionF.x + _sendaHouse.SquareSize, _sendaHouse.PositionF.y + _sendaHouse.SquareSize + 2));
            _locationUnit.Mover.SetTarget(HeroTarget, true);
        }
                /// <summary>
        /// Герой останавливается и стоит на месте
        /// </summary>
        public void ShowHeroIdle()
        {
            // Stops the mover and plays Idle. The next SetHeroNewTarget that finds a path turns
            // movement back on.
            AnimationControllerValue = false;
        }
    }
}
