/*
 * Building placed on a location grid. SetContent binds the object id, building id and level to a
 * BuildingRecord, sizes the object, fills health from the level record and loads that level's
 * prefab. Changing Level or BuildingId later reloads the view through UpdateContent. The grid
 * position setters keep the view centred on the footprint, and the floating BuildingUIController
 * is fetched from LocationBuildingUIManager the first time UIController is read.
 */
namespace Locations
{
    using Common.Utilities;
    using Injection;
    using Locations.Battle;
    using Locations.Components;
    using Locations.Logics;
    using Pirates;
    using Pirates.Managers;
    using Locations.Managers;
    using Locations.PathSearchers;
    using Pirates.Records;
    using Pirates.Types;
    using System;
    using UnityEngine;
    using Logger = Common.Utilities.Logger;

    public class LocationBuilding : LocationObject, IPathSearcherBuilding
    {
        [Inject]
        private BuildingRecordMap _recordMap;
        [Inject]
        private LocationUpgradeLogic _locationUpgradeLogic;
        [Inject]
        private LocationBuildingUIManager _locationBuildingUIManager;
        [Inject]
        private UILinkStorageManager _uiLinkStorageManager;

        private Size _reservedSize;
        private ParentType _type;
        private int _buildingId;
        private LocationCarpet _locationCarpet;
        private float _levelUpEffectShowDelay = 0.2f;
        private BuildingUIController _buildingUIController;
        private BuildingAnimationComponent _builidingAnimaitonComponent;
        private bool _invisible;
        private int _remainingShots;

        public LocationBuilding()
        {
            SpanToPosition = true;
        }

        protected override void Initialize()
        {
            // Health and the carpet are created here if missing, because SetContent uses Health
            // and Dispose uses the carpet without null checks.
            Health = this.GetOrAddComponent<HealthComponent>();
            _locationCarpet = this.GetOrAddComponent<LocationCarpet>();
            if (_locationCarpet)
            {
                _locationCarpet.UpdateCarpet(_view);
            }

            _builidingAnimaitonComponent = this.GetOrAddComponent<BuildingAnimationComponent>();
            if (_builidingAnimaitonComponent)
            {
                _builidingAnimaitonComponent.AnimationSpeed = 1;
            }
        }

        public override void Dispose()
        {
            if (Disposed)
                return;
            // Clearing Invisible reactivates the game object if it had been hidden.
            Invisible = false;
            if(LocationObjecView)
                LocationObjecView.SetUnSelectView();
            // SetLayer applies layer 0 to both the view and the carpet.
            SetLayer(0);
            if (_buildingUIController != null)
            {
                _buildingUIController.HideAllControlls();
                _buildingUIController.IsEnemy = false;
                RemoveBuildingUI();
            }
            base.Dispose();
            Selected = false;
            _locationCarpet.SetDefaultCarpet();
            _locationCarpet = null;
            _remainingShots = 0;
            _builidingAnimaitonComponent = null;
            Health = null;
        }

        /// <summary>
        /// True once RemainingShots reaches zero.
        /// </summary>
        public bool NeedRecharge => RemainingShots == 0;

        public virtual bool Selected { get; set; }

        public bool IsUpgrading
        {
            get
            {
                if (!_locationUpgradeLogic)
                {
                    Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "_locationUpgradeLogic is null");
                    return false;
                }
                // Without the upgrade logic, the building is reported as not upgrading.
                return _locationUpgradeLogic.Contains(Id);
            }
        }

        public LocationObjectEffectComponent EffectComponent
        {
            get { return LocationObjecView == null ? null : LocationObjecView.EffectComponent; }
        }

        public DefenceCircleComponent DefenceCircle { get; set; }

        public override PointF PositionViewF
        {
            get
            {
                // With no view, the logic centre is used instead.
                return _view ? Converter.GameWorldPoingToLogic(_view.transform.position) : PositionCenterF;
            }
        }

        public Vector3 PositionCenter
        {
            get
            {
                if (Converter == null)
                {
                    Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "_coordinateConverter is null");
                    return Vector3.zero;
                }
                // Returns Vector3.zero when the converter or the logic centre is missing, so
                // callers get the origin instead of an exception.
                if (PositionCenterF == null)
                    return Vector3.zero;
                return Converter.LogicToGameWorldPoint(PositionCenterF);
            }
        }

        public Vector3 LocalPositionCenter => transform.position - PositionCenter;

        /// <summary>
        /// Level 0 counts as new; the UI manager uses this to decide whether to link the apply
        /// button.
        /// </summary>
        public bool IsBuildingNew => Level == 0;

        public LocationCarpet LocationCarpet
        {
            get { return _locationCarpet; }
        }

        public BuildingAnimationComponent BuildingAnimationComponent => _builidingAnimaitonComponent;

        #region Location

        public override PointF PositionF
        {
            set
            {
                // The base value is set first so that UpdateViewPosition reads the new centre.
                base.PositionF = value;
                UpdateViewPosition();
            }
        }

        public override Point Position
        {
            set
            {
                base.Position = value;
                UpdateViewPosition();
            }
        }

        #endregion

        #region UIController

        public BuildingUIController UIController
        {
            get
            {
                // On first read the controller is taken from the UI manager, detached from any
                // parent and has all its controls hidden. If the manager supplies nothing, the
                // property returns null and tries again on the next read.
                if (_buildingUIController == null)
                {
                    if (_locationBuildingUIManager == null)
                        return null;

                    _buildingUIController = _locationBuildingUIManager.GetUIComponent<BuildingUIController>();
                    if (_buildingUIController == null)
                        return null;
                    _buildingUIController.SetProgressNormallView();

                    _buildingUIController.gameObject.transform.parent = null;
                    _buildingUIController.HideAllControlls();
                }

                return _buildingUIController;
            }
        }

        #endregion

        public override int Level
        {
            get { return _level; }
            set
            {
                // Setting Level reloads the prefab for the new level, resets health for levels
                // above 0 and reapplies the current layer.
                _level = value;
                UpdateContent();
                UpdateDisplay();
            }
        }

        public ParentType Type => _type;

        /// <summary>
        /// True if Type matches any argument; with no arguments it returns false.
        /// </summary>
        public bool IsType(params ParentType[] types)
        {
            foreach (var it in types)
            {
                if (Type == it)
                    return true;
            }
            return false;
        }

        public int SquareSize => Size.width;

        public Size ReservedSize => _reservedSize;

        public int ObjectId => Id;

        public int BuildingId
        {
            get { return _buildingId; }
            set
            {
                // Unlike SetContent, this setter reloads content right away.
                _buildingId = value;
                BuildingInfo = _recordMap.GetBuildingRecord(value);
                UpdateContent();
            }
        }

        public bool AvailableUpgrade
        {
            // With MaxLevel 5, level 4 allows an upgrade and level 5 does not.
            get { return BuildingInfo != null && _level < BuildingInfo.MaxLevel; }
        }

        public BuildingRecord BuildingInfo { get; protected set; }

        public bool Draggable => _type != Pirates.Types.BuildingType.Landscape && _type != Pirates.Types.BuildingType.Trash;

        public bool Removable => (_type == Pirates.Types.BuildingType.Trash || _type == Pirates.Types.BuildingType.Decoration);

        public BuildingLevelRecord BuildingLevelInfo => BuildingInfo.GetLevel(Level);

        public override void SetLayer(int layer)
        {
            if (_view)
                _view.SetLayer(layer);
            if (_locationCarpet)
                _locationCarpet.SetLayer(layer);
        }

        /// <summary>
        /// A clan attack house moves as a single cell offset by (2, 2) from Position, so Position
        /// (10, 10) gives MovePosition (12, 12); other buildings move with their full square size.
        /// </summary>
        public int MoveSize => BuildingType == TBuildingType.btClanAttackHouse ? 1 : SquareSize;

        public Point MovePosition => BuildingType == TBuildingType.btClanAttackHouse ? Position + new Point(2, 2) : Position;

        public TBuildingType BuildingType => (TBuildingType)_type.Value;

        public bool Invisible
        {
            set
            {
                // SetActive is called only when the value actually changes.
                if (_invisible != value)
                {
                    _invisible = value;
                    gameObject.SetActive(!value);
                }
            }
            get { return _invisible; }
        }

        public virtual int RemainingShots
        {
            get { return _remainingShots; }
            set { _remainingShots = value; }
        }

        public BuildingSummary CreateBuildingSummary()
        {
            return new BuildingSummary()
            {
                objectId = Id,
                id = BuildingId,
                level = Level,
                coords = Position
            };
        }

        public void AddLevelUpEffect()
        {
            // Invoke finds LevelUpEffect by its name after 0.2 seconds, so renaming that method
            // stops the effect without any compile error.
            Invoke("LevelUpEffect", _levelUpEffectShowDelay);
        }

        private void LevelUpEffect()
        {
            if (LocationObjecView && LocationObjecView.EffectComponent)
                LocationObjecView.EffectComponent.ShowLevelUpEffect();
        }

        public void SetDamageView()
        {
            if (!this.EffectComponent)
                return;
            this.EffectComponent.SetDamageView();
        }

        public void SetSmokeEffect()
        {
            if (!this.EffectComponent)
                return;
            this.EffectComponent.SetDamageEffect();
        }

        public void RemoveBuildingUI()
        {
        }

        public void SetContent(int objectId, int buildingId, int level)
        {
            // Fields are assigned directly instead of through the Level and BuildingId setters, so
            // UpdateContent is not triggered and the view is loaded once, further down.
            Id = objectId;
            _buildingId = buildingId;
            _level = level;

            // These 1x1 defaults remain when no record exists for buildingId and the method
            // returns early.
            Size = new Size(1, 1);
            _reservedSize = Size;

            BuildingInfo = _recordMap.GetBuildingRecord(buildingId);
            if (BuildingInfo == null)
            {
                Logger.LogError("buildingId == " + buildingId + ", BuildingInfo is null.");
                return;
            }
            Size = BuildingInfo.size;
            _type = ParentType.GetEnum<Pirates.Types.BuildingType>(BuildingInfo.type);

            SetName(string.Format("[{0}(id:{1}, buildingId:{2}, level:{3})]",
                                  GetType().Name,
                                  Id,
                                  buildingId,
                                  level));
            // Current and total hitpoints both come from the level record, so the building starts
            // at full health.
            Health.Set(new Health {Current = BuildingLevelInfo.hitpoints, Total = BuildingLevelInfo.hitpoints});
            LoadView(BuildingLevelInfo.prefab);

            _locationCarpet = _locationCarpet ?? this.GetOrAddComponent<LocationCarpet>();
            if (_locationCarpet)
            {
                _locationCarpet.UpdateView();
                _locationCarpet.UpdateCarpet(_view);
            }

            // Link keys are registered only for buildings in a location whose IsSelf is true.
            if (BuildingType == TBuildingType.btBarracks && Location.IsSelf)
            {
                _uiLinkStorageManager.Link(UILinkKey.LocationBuilding_Barracks,this);
            }

            if (BuildingType == TBuildingType.btDefense && Location.IsSelf)
            {
                _uiLinkStorageManager.Link(UILinkKey.LocationBuilding_Cannon, this);
            }

            if (_type == Pirates.Types.BuildingType.Academy && Location.IsSelf)
            {
                _uiLinkStorageManager.Link(UILinkKey.LocationBuilding_Academy, this);
            }
        }

        protected void UpdateContent()
        {
            LoadView(BuildingLevelInfo.prefab, reloading: true);
            // Level 0 buildings keep their existing health; only higher levels have it reset from
            // the level record.
            if (Level > 0 && BuildingInfo != null)
            {
                Health.Set(new Health { Current = BuildingLevelInfo.hitpoints, Total = BuildingLevelInfo.hitpoints });
            }
            DispatchChangeEvent();
        }

        protected override void AttachViewToParent(GameObject view)
        {
            base.AttachViewToParent(view);
            UpdateViewPosition();
        }

        public override bool HitTest(PointF localPosition, bool skip = false)
        {
            // Landscape pieces never receive hits.
            if (Type == Pirates.Types.BuildingType.Landscape)
                return false;

            // A selected 1x1 building accepts hits up to 0.25 outside its cell, so x from -0.25 to
            // 1.25 is accepted for width 1.
            if (Selected && SquareSize == 1)
            {
                const float z = 0.25f;

                return localPosition.x >= -z && localPosition.x <= Size.width + z
                       && localPosition.y >= -z && localPosition.y <= Size.height + z;
            }
            return base.HitTest(localPosition);
        }

        public void UpdateDisplay()
        {
            // Reapplies the game object's current layer to both the view and the carpet.
            SetLayer(gameObject.layer);
        }

        private void UpdateViewPosition()
        {
            if (_view != null && Type != Pirates.Types.BuildingType.Landscape)
            {
                Vector3 position = PositionCenter;
                // Only x and z follow the footprint centre; the view keeps its own height.
                _view.transform.position = new Vector3(position.x, _view.transform.position.y, position.z);
            }

            // Reading UIController here creates the controller on first use, and assigning
            // Building keeps it tied to this building after each move.
            if (UIController)
            {
                UIController.Building = this;
            }
        }
    }
}
