/*
 * Holds the hero's server summary and exposes its fields as properties that read straight through
 * to it. Each getter returns -1, an empty string or a default resource name when no summary or
 * record is loaded. Per-level stats such as skill points, power, energy and HP caps, regrowth
 * rates and prefabs come from the unit record for the current UnitId and Level. Each field has its
 * own listener: setters fire it only on a real change, and assigning HeroInfo compares old and new
 * values before firing them and then OnChange. After the location model raises Loading, a tick
 * handler regrows energy and HP, and any level change opens the level-up popup.
 */
using System;

using UnityEngine;

using Locations;

using Pirates.Records;

using Managers;

using Pirates.Types;

using Injection;

using Net;

using Net.Summary;

namespace Pirates.Managers
{
    
    /// <summary>
    /// Контроллер героя
    /// </summary>
    public class HeroManager : Manager
    {
        /// <summary>
        /// Fallback resource names returned by Image, Icon and Prefab when no level record exists
        /// for the current unit and level.
        /// </summary>
        public const string kDefaultHeroImage = "hero_icon";
        public const string kDefaultHeroIcon = "avater_icon_hero2";
        public const string kDefaultHeroPrfab = "unit_hero_01";
        /// <summary>
        /// _buffManager adjusts the energy regrowth rate and energy cap, _locationModel's Loading
        /// event starts ticking, _windowsManager shows the level-up popup, and _serverRequest is
        /// used by the ActivePreset setter.
        /// </summary>
        [Inject] private ServerRequest  _serverRequest  = null;
        [Inject] private UnitRecordMap  _unitRecordMap  = null;
        [Inject] private IWindowsManager _windowsManager = null;
        [Inject] private LocationModel   _locationModel   = null;
        [Inject] private BuffManager     _buffManager     = null;

        #region : Private attributes :

        /// <summary>
        /// Данные о герое
        /// </summary>
        private HeroInfoSummary _heroInfo = null;

        /// <summary>
        /// One listener per field, so subscribers hear only the values they care about; _onChange
        /// fires after every HeroInfo assignment.
        /// </summary>
        private readonly OneListener _onChange              = new OneListener();
        private readonly OneListener _hpChange              = new OneListener();
        private readonly OneListener _energyChange          = new OneListener();
        private readonly OneListener _experienceChange      = new OneListener();
        private readonly OneListener _levelChange           = new OneListener();
        private readonly OneListener _inventorySizeChange   = new OneListener();
        private readonly OneListener _activePresetChange    = new OneListener();
        private readonly OneListener _nameChange            = new OneListener();
        private readonly OneListener _unitIdChange          = new OneListener();
        private readonly OneListener _buildingIdChange      = new OneListener();


        #endregion

        /// <summary>
        /// The events forward add and remove to the listeners, so calling Invoke on a listener
        /// raises the matching event.
        /// </summary>
        public event Action OnChange {
            add { _onChange.Add(value); }
            remove { _onChange.Remove(value); }
        }

        public event Action OnChangeHp {
            add { _hpChange.Add(value); }
            remove { _hpChange.Remove(value); }
        }

        public event Action OnChangeEnergy {
            add { _energyChange.Add(value); }
            remove { _energyChange.Remove(value); }
        }

        public event Action OnChangeExperience {
            add { _experienceChange.Add(value); }
            remove { _experienceChange.Remove(value); }
        }

        public event Action OnChangeLevel {
            add { _levelChange.Add(value); }
            remove { _levelChange.Remove(value); }
        }

        public event Action OnChangeInventorySize {
            add { _inventorySizeChange.Add(value); }
            remove { _inventorySizeChange.Remove(value); }
        }

        public event Action OnChangeActivePreset {
            add { _activePresetChange.Add(value); }
            remove { _activePresetChange.Remove(value); }
        }

        public event Action OnChangeName {
            add { _nameChange.Add(value); }
            remove { _nameChange.Remove(value); }
        }

        public event Action OnChangeUnitId {
            add { _unitIdChange.Add(value); }
            remove { _unitIdChange.Remove(value); }
        }

        public event Action OnChangeBuildingId {
            add { _buildingIdChange.Add(value); }
            remove { _buildingIdChange.Remove(value); }
        }

        #region : Public properties :

        /// <summary>
        /// Skill points.
        /// </summary>
        public int SkillPoints
        {
            // Skill points from the current level record, or 0 when the unit or level record is
            // missing.
            get
            {
                var unitLevelInfo = UnitLevel;

                if( unitLevelInfo != null )
                    return unitLevelInfo.skillPoints;

                return 0;
            }
        }

        /// <summary>
        /// npcSkillPoints gained from the previous level to the current one. For example, 12 at
        /// level 5 and 9 at level 4 gives 3. Returns 0 when the unit or either level record is
        /// null.
        /// </summary>
        public int MonsterSkillPointsDelta
        {
            get
            {
                var currentUnitLevelInfo = UnitLevel;
                var unit = Unit;

                if (unit != null)
                {
                    var prevUnitLevelInfo = unit.GetLevelInfo(Level - 1);

                    if (currentUnitLevelInfo != null && prevUnitLevelInfo != null)
                        return currentUnitLevelInfo.npcSkillPoints - prevUnitLevelInfo.npcSkillPoints;
                }

                return 0;
            }
        }

        /// <summary>
        /// Same calculation as MonsterSkillPointsDelta, but using skillPoints. For example, 20 at
        /// the current level and 15 at the previous one gives 5.
        /// </summary>
        public int SkillPointsDelta
        {
            get
            {
                var currentUnitLevelInfo = UnitLevel;
                var unit = Unit;

                if( unit != null )
                {
                    var prevUnitLevelInfo = unit.GetLevelInfo( Level - 1 );

                    if( currentUnitLevelInfo != null && prevUnitLevelInfo != null )
                        return currentUnitLevelInfo.skillPoints - prevUnitLevelInfo.skillPoints;
                }

                return 0;
            }
        }

        /// <summary>
        /// Изменение опыта героя по сравнению с предыдущим уровнем
        /// </summary>
        public long ExperienceDelta
        {
            // Experience above the threshold stored for the current level. For example, a
            // threshold of 1000 and Experience of 1250 gives 250. Reading Experience here can
            // clamp the stored value to the max-level threshold.
            get
            {
                var unit = Unit;

                if( unit != null )
                {
                    var unitLevelInfo = unit.GetLevelInfo( Level );

                    if( unitLevelInfo != null )
                        return Experience - unitLevelInfo.experience;
                }

                return 0;
            }
        }

        /// <summary>
        /// Power.
        /// </summary>
        public int Power {
            // ratingPoints of the current level record, or 0 when there is none.
            get {
                var unitLevelInfo = UnitLevel;

                if( unitLevelInfo != null )
                    return unitLevelInfo.ratingPoints;

                return 0;
            }
        }

        /// <summary>
        /// Power delta.
        /// </summary>
        public int PowerDelta
        {
            // ratingPoints difference between the current and previous level records, or 0 when
            // either record is missing.
            get
            {
                var currentUnitLevelInfo = UnitLevel;
                var unit = Unit;

                if( unit != null )
                {
                    var prevUnitLevelInfo = unit.GetLevelInfo( Level - 1 );

                    if( currentUnitLevelInfo != null && prevUnitLevelInfo != null )
                        return currentUnitLevelInfo.ratingPoints - prevUnitLevelInfo.ratingPoints;
                }

                return 0;
            }
        }

        /// <summary>
        /// Энергия за 1 секунду
        /// </summary>
        public float EnergyGrowSpeed
        {
            // The per-minute rate is converted to per-second and then passed through the hero's
            // recharge rate buff. For example, 120 per minute becomes 2 per second before buffs.
            // Returns 0 without a level record.
            get {
                var unitLevelInfo = UnitLevel;

                if( unitLevelInfo != null ) {
                    float value = unitLevelInfo.recoverySpeedEnergyPerMin / 60f;
                    value = _buffManager.GetBuffValue( GameObjectType.Hero, GameActionType.Recharge, BuffType.Rate, false ).Calculate( value );
                    return value;
                }

                return 0;
            }
        }

        /// <summary>
        /// Максимальный уровень энергии
        /// </summary>
        public float MaxEnergyLevel
        {
            // The level's base energy is passed through the hero's energy-limit buff and returned
            // as a whole number. Returns 0 without a level record.
            get {
                var unitLevelInfo = UnitLevel;

                if( unitLevelInfo != null )
                    return _buffManager.GetBuffValue( GameObjectType.Hero, GameActionType.Undefined, BuffType.EnergyLimit, false ).CalculateToInt(unitLevelInfo.energy);

                return 0;
            }
        }

        /// <summary>
        /// Compares stored energy with the buffed cap, not the base cap.
        /// </summary>
        public bool IsMaxEnergyLevel
        {
            get { return Energy >= MaxEnergyLevel; }
        }

        /// <summary>
        /// Seconds until energy reaches the cap. For example, a cap of 100, energy of 70 and a
        /// speed of 0.5 gives 60 seconds. Returns 0 once full. If the speed is 0 below the cap,
        /// float division gives positive infinity.
        /// </summary>
        public float EnergyRemainingTime
        {
            get
            {
                float maxValue = MaxEnergyLevel;
                float energy = Energy;
                if (energy < maxValue)
                {
                    return (maxValue - energy) / EnergyGrowSpeed;
                }

                return 0;
            }
        }

        /// <summary>
        /// Энергия
        /// </summary>
        public float Energy
        {
            // -1 when no summary is loaded.
            get {
                if( _heroInfo != null )
                    return _heroInfo.energy;
                return -1;
            }
            set {
                // The fractional value is always stored, but listeners are notified only when it
                // moves at least 1 away from the old value truncated to an int. For example, with
                // an old value of 10.7 (truncated to 10), writing 10.9 is silent and writing 11.0
                // notifies. Per-tick regrowth therefore notifies roughly once per whole unit.
                if( _heroInfo != null && !_heroInfo.energy.Equals( value ) ) {
                    var lastEnergy = (int)_heroInfo.energy;
                    _heroInfo.energy = value;
                    if( Mathf.Abs( _heroInfo.energy - lastEnergy ) >= 1f ) {
                        _energyChange.Invoke();
                    }
                }
            }
        }

        /// <summary>
        /// Восстановление хелсов за 1 секунду
        /// </summary>
        public float HPGrowSpeedPerSecond
        {
            // Per-minute HP recovery converted to per-second, with no buffs applied. Returns 0
            // without a level record.
            get {
                var unitLevelInfo = UnitLevel;

                if( unitLevelInfo != null )
                    return unitLevelInfo.recoverySpeedHpPerMin / 60f;

                return 0;
            }
        }

        public bool IsMaxHpValue
        {
            // Compares HP with the unbuffed hitpoints of the current level.
            get { return HP >= MaxHPValue; }
        }

        /// <summary>
        /// Максимальное значение хелсов
        /// </summary>
        public float MaxHPValue
        {
            // Hitpoints from the current level record. When there is no record this returns 0, and
            // the HP setter then clamps every write to 0.
            get {
                var unitLevelInfo = UnitLevel;

                if( unitLevelInfo != null ) {
                    return unitLevelInfo.hitpoints;
                }

                return 0;
            }
        }

        /// <summary>
        /// Хелсы
        /// </summary>
        public float HP
        {
            get {
                if( _heroInfo != null )
                    return _heroInfo.hp;

                return -1;
            }
            set {
                // Writes that would not change the clamped value are ignored, so regrowth stops
                // at full without notifying.
                if (_heroInfo != null && !_heroInfo.hp.Equals(Mathf.Clamp(value, 0, MaxHPValue)))
                {
                    // Stores the value clamped to [0, MaxHPValue]. For example, with a max of 500,
                    // writing 520 stores 500 and writing -30 stores 0.
                    _heroInfo.hp = value;
                    _heroInfo.hp = Mathf.Clamp( _heroInfo.hp, 0, MaxHPValue );
                    _hpChange.Invoke();
                }
            }
        }

        /// <summary>
        /// Максимальный опыт героя
        /// </summary>
        public long MaxHeroExpirience
        {
            // Experience threshold of the unit's MaxLevel. Returns -1 when the unit or that
            // level's record is missing, and the Experience accessors treat -1 as "no cap".
            get {
                if( Unit != null )
                    return GetMaxHeroExperience( Unit.MaxLevel );

                return -1;
            }
        }

        /// <summary>
        /// Максимальный уровень
        /// </summary>
        public bool IsMaxLevel
        {
            get {
                // Uses strict equality, so a Level above MaxLevel is not treated as max.
                return ( Unit != null && Level == Unit.MaxLevel );
            }
        }

        /// <summary>
        /// Уровень
        /// </summary>
        public int Level
        {
            get {
                if( _heroInfo != null )
                    return _heroInfo.level;

                return -1;
            }
            set {
				// Listeners on _levelChange include HeroGotNewLevelHandler, which Initialize
				// subscribes, so a level change here can open the popup.
				if( _heroInfo != null && _heroInfo.level != value ) {
                    _heroInfo.level = value;
                    _levelChange.Invoke();
                }
            }
        }

        /// <summary>
        /// Получение информации о герое
        /// </summary>
        public HeroInfoSummary HeroInfo {
            get {
                return _heroInfo;
            }
            // The comparison runs only when a previous summary exists, so the first assignment
            // fires OnChange alone. It compares through the getters, so their rules apply:
            // BuildingId turns a stored 0 into -1, so an old and new buildingId of 0 still count
            // as changed.
            set {
                bool hpChanged = false;
                bool energyChanged = false;
                bool experienceChanged = false;
                bool levelChanged = false;
                bool inventorySizeChanged = false;
                bool activePresetChanged = false;
                bool nameChanged = false;
                bool unitIdChanged = false;
                bool buildingIdChanged = false;
                if (_heroInfo != null)
                {
                    hpChanged = HP != value.hp;
                    energyChanged = Energy != value.energy;
                    experienceChanged = Experience != value.experience;
                    levelChanged = Level != value.level;
                    inventorySizeChanged = InventorySize != value.inventorySize;
                    activePresetChanged = ActivePreset != value.activePreset;
                    nameChanged = Name != value.name;
                    unitIdChanged = UnitId != value.unitId;
                    buildingIdChanged = BuildingId != value.buildingId;
                }
                // The new summary is stored before any listener runs, so handlers read the new
                // values.
                _heroInfo = value;
                if (hpChanged)
                    _hpChange.Invoke();
                if (energyChanged)
                    _energyChange.Invoke();
                if (experienceChanged)
                    _experienceChange.Invoke();
                if (levelChanged)
                    _levelChange.Invoke();
                if (inventorySizeChanged)
                    _inventorySizeChange.Invoke();
                if (activePresetChanged)
                    _activePresetChange.Invoke();
                if (nameChanged)
                    _nameChange.Invoke();
                if (unitIdChanged)
                    _unitIdChange.Invoke();
                if (buildingIdChanged)
                    _buildingIdChange.Invoke();
                // OnChange fires on every assignment, even when no field differs.
                _onChange.Invoke();
            }
        }

        /// <summary>
        /// Получение информации об опыте героя
        /// </summary>
        public ExperienceInfo ExperienceInfo
        {
            get
            {
                // MaxLevelPoint is the next level's threshold, or the current level's threshold at
                // max level. MinLevelPoint is the current threshold, or 0 at max level. For
                // example, at level 3 with thresholds of 300 for level 3 and 600 for level 4, Min
                // is 300 and Max is 600.
                return new ExperienceInfo
                {
                    Level = this.Level,
                    CurrentPoint = this.Experience,
                    MaxLevelPoint = GetMaxHeroExperience( this.IsMaxLevel ? this.Level : this.Level + 1 ),
                    MinLevelPoint = this.IsMaxLevel ? 0 : GetMaxHeroExperience( this.Level )
                };
            }
        }

        /// <summary>
        /// Опыт
        /// </summary>
        public long Experience
        {
            // Reading has a side effect: stored experience above the max-level threshold is
            // written back down to it.
            get {
                if( _heroInfo != null ) {
                    var maxExperience = MaxHeroExpirience;
                    if( maxExperience >= 0 && _heroInfo.experience > maxExperience ) {
                        _heroInfo.experience = maxExperience;
                    }
                    return _heroInfo.experience;
                }

                return -1;
            }
            set {
                // Writes at max level are ignored, so experience stops growing there.
                if( IsMaxLevel ) {
                    return;
                }
                if( _heroInfo != null && _heroInfo.experience != value ) {
                    var maxExperience = MaxHeroExpirience;
                    // Stores the smaller of the value and the cap, unless the cap is unknown (-1).
                    // For example, a cap of 5000 and a write of 5200 stores 5000. UpdateLevel runs
                    // before _experienceChange, so level listeners and the popup react first.
                    _heroInfo.experience = maxExperience < 0 || maxExperience > value ? value : maxExperience;
                    UpdateLevel();
                    _experienceChange.Invoke();
                }
            }
        }

        /// <summary>
        /// Размер нагрузки на героя
        /// </summary>
        public int InventorySize
        {
            get {
                if( _heroInfo != null )
                    return _heroInfo.inventorySize;

                return -1;
            }
            set {
                if( _heroInfo != null && _heroInfo.inventorySize != value ) {
                    _heroInfo.inventorySize = value;
                    _inventorySizeChange.Invoke();
                }
            }
        }

        /// <summary>
        /// Активный пресет
        /// </summary>
        public int ActivePreset
        {
            get {
                if( _heroInfo != null ) {
                    return _heroInfo.activePreset;
                }

                return -1;
            }
            set {
                if( _heroInfo != null && _heroInfo.activePreset != value ) {
                    // The server request is issued first, then the local value is updated and
                    // listeners are notified.
                    _serverRequest.activatePreset( value );
                    _heroInfo.activePreset = value;
                    _activePresetChange.Invoke();
                }
            }
        }

        /// <summary>
        /// Имя
        /// </summary>
        public string Name
        {
            get {
                if( _heroInfo != null )
                    return _heroInfo.name;

                return string.Empty;
            }
            set {
                // Null or empty names are ignored, so the name cannot be cleared through this
                // setter.
                if( string.IsNullOrEmpty( value ) ) {
                    return;
                }

                if( _heroInfo != null && _heroInfo.name != value ) {
                    _heroInfo.name = value;
                    _nameChange.Invoke();
                }
            }
        }

        /// <summary>
        /// Id юнита
        /// </summary>
        public int UnitId
        {
            get {
                if( _heroInfo != null )
                    return _heroInfo.unitId;

                return -1;
            }
            set {
                // Non-positive ids are ignored.
                if( value <= 0 ) {
                    return;
                }

                if( _heroInfo != null && _heroInfo.unitId != value ) {
                    _heroInfo.unitId = value;
                    _unitIdChange.Invoke();
                }
            }
        }

        /// <summary>
        /// Рекорд юнита
        /// </summary>
        public UnitRecord Unit
        {
            // Looked up fresh on every access from UnitId, which is -1 when no summary is loaded.
            // Every per-level property resolves through this lookup.
            get { return _unitRecordMap.GetById( UnitId ); }
        }

        /// <summary>
        /// Рекорд информации о текущем уровне
        /// </summary>
        public UnitLevelRecord UnitLevel
        {
            // Null when there is no unit record or no entry for the current Level.
            get {
                var unit = Unit;

                if( unit != null ) {
                    var unitLevelInfo = unit.GetLevelInfo( Level );
                    
                    if( unitLevelInfo != null ) {
                        return unitLevelInfo;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Изображение.
        /// </summary>
        public string Image {
            // Shop prefab of the current level, falling back to kDefaultHeroImage.
            get {
                var unitLevelInfo = UnitLevel;

                if( unitLevelInfo != null ) {
                    return unitLevelInfo.prefabShop;
                }

                return kDefaultHeroImage;
            }
        }

        /// <summary>
        /// Иконка.
        /// </summary>
        public string Icon {
            // Info prefab of the current level, falling back to kDefaultHeroIcon.
            get {
                var unitLevelInfo = UnitLevel;

                if( unitLevelInfo != null ) {
                    return unitLevelInfo.prefabInfo;
                }

                return kDefaultHeroIcon;
            }
        }

        /// <summary>
        /// Иконка для квестов.
        /// </summary>
        public string Icon_Square {
            // Quest icon prefab of the current level, falling back to an empty string rather than
            // a constant.
            get {
                var unitLevelInfo = UnitLevel;

                if( unitLevelInfo != null ) {
                    return unitLevelInfo.prefabQuestIcon;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Название префаба
        /// </summary>
        public string Prefab {
            // Level prefab, falling back to kDefaultHeroPrfab.
            get {
                var unitLevelInfo = UnitLevel;

                if( unitLevelInfo != null ) {
                    return unitLevelInfo.prefab;
                }

                return kDefaultHeroPrfab;
            }
        }

        /// <summary>
        /// Id здания
        /// </summary>
        public int BuildingId
        {
            // A stored non-positive id is reported as -1.
            get {
                if( _heroInfo != null && _heroInfo.buildingId > 0 )
                    return _heroInfo.buildingId;

                return -1;
            }
            set {
                // Non-positive ids are ignored, so the building cannot be cleared through this
                // setter.
                if( value <= 0 ) {
                    return;
                }

                if( _heroInfo != null && _heroInfo.buildingId != value ) {
                    _heroInfo.buildingId = value;
                    _buildingIdChange.Invoke();
                }
            }
        }

        /// <summary>
        /// Скорость марша
        /// </summary>
        public float MarchSpeed
        {
            // Requires both a unit record and an entry for the current Level, and has no fallback
            // value.
            get { return (float)Unit.GetLevelInfo( Level ).marchSpeed; }
        }

        #endregion

        #region : Public methods :

        /// <summary>
        /// Experience threshold stored for the given level, or -1 when the unit or level record is
        /// missing. GetHeroLevel and ExperienceInfo use these thresholds as level boundaries.
        /// </summary>
        public long GetMaxHeroExperience(int level)
        {
            if( Unit != null ) {
                var unitLevelInfo = Unit.GetLevelInfo( level );
                if( unitLevelInfo != null ) {
                    return unitLevelInfo.experience;
                }
            }
            return -1;
        }

        /// <summary>
        /// Base energy of the given level without buffs, or -1 when the unit or level record is
        /// missing.
        /// </summary>
        public long GetMaxHeroEnergy( int level ) {
            if( Unit != null ) {
                var unitLevelInfo = Unit.GetLevelInfo( level );
                if( unitLevelInfo != null ) {
                    return unitLevelInfo.energy;
                }
            }
            return -1;
        }

        #endregion

        #region : Private methods :

        /// <summary>
        /// Ticking is not started here; Loading adds the tick handler. The level-up handler is
        /// hooked through the public event.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            _locationModel.Loading += Loading;

            OnChangeLevel += HeroGotNewLevelHandler;
        }

        /// <summary>
        /// Clears the summary, the general listeners and every subscription this manager made.
        /// </summary>
        public override void Dispose()
        {
            _heroInfo = null;

            _onChange.RemoveAll();

            _locationModel.Loading -= Loading;

            TICK -= TickHandler;

            OnChangeLevel -= HeroGotNewLevelHandler;
        }

        /// <summary>
        /// Starts regrowth and fires the energy and experience listeners, so UI refreshes once a
        /// location has loaded.
        /// </summary>
        private void Loading( Location obj )
        {
            TICK += TickHandler;

            _energyChange.Invoke();
            _experienceChange.Invoke();
        }

        /// <summary>
        /// Energy grows by speed times DeltaTime. For example, a speed of 0.5 and a DeltaTime of
        /// 0.02 adds 0.01.
        /// </summary>
        private void TickHandler()
        {
            // recharge
            var newEnergy = Energy + EnergyGrowSpeed * DeltaTime;

            // At or under the cap the new value is assigned. An overshoot from below snaps to the
            // cap. Energy already at or above the cap, for example from the server, is left
            // unchanged.
            if( newEnergy <= MaxEnergyLevel ) {
                Energy = newEnergy;
            } else if( newEnergy >= MaxEnergyLevel && Energy < MaxEnergyLevel ) {
                Energy = MaxEnergyLevel;
            }

            // Goes through the clamping HP setter, so at full HP the write is ignored and no event
            // fires.
            HP += HPGrowSpeedPerSecond * DeltaTime;
        }

        private void UpdateLevel()
        {
            // Level comes from the stored, clamped experience.
            Level = GetHeroLevel( Experience );
        }

        /// <summary>
        /// Scans from MaxLevel down to 0 and returns the first level whose threshold is at or below
        /// the experience, skipping missing records. The post-decrement means the first check is
        /// MaxLevel itself. For example, with thresholds of 0, 100 and 300 for levels 1 to 3 and
        /// experience of 150, level 3 fails and level 2 matches. If nothing matches, the loop exits
        /// at -1.
        /// </summary>
        private int GetHeroLevel( long experience )
        {
            if( Unit == null ) {
                return -1;
            }

            int maxLevel = Unit.MaxLevel;
            int currentLevel = maxLevel + 1;
            while( currentLevel-- > 0 ) {
                var unitLevelInfo = Unit.GetLevelInfo( currentLevel );

                if( unitLevelInfo == null ) {
                    continue;
                }

                if( experience >= unitLevelInfo.experience ) {
                    if( currentLevel > maxLevel ) {
                        currentLevel = maxLevel;
                    }
                    break;
                }
            }
            return currentLevel;
        }

        private void HeroGotNewLevelHandler()
        {
            // Opens the level-up window only if it is not already the current popup, so
            // consecutive level changes do not open it again.
            if (_windowsManager.CurrentPopup != WindowId.INCREASE_HERO_LEVEL)
                _windowsManager.Open( WindowId.INCREASE_HERO_LEVEL );
        }

        #endregion

    }
}
