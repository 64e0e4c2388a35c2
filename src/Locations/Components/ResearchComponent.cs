/*
 * Tracks one building's research of a unit, spell or hero item level. StartResearch or Research
 * set the target and timing, the level manager is told when a level-up starts or finishes, and
 * Finish or Cancel return the component to idle through Reset. Time is held both as an absolute
 * finish point on the unscaled clock and as a remaining duration, and SetTime and UpdateFinishTime
 * convert between the two. Every frame ValidateBubble either shows progress or hides the
 * building's upgrade UI, using a cached check of whether anything can still be levelled.
 */
using System;
using Common.Utilities;
using Locations.Logics;
using Locations.Managers;
using Pirates;
using Pirates.Managers;
using Pirates.Records;
using Pirates.Types;
using UnityEngine;
using Utilities;
using Injection;

namespace Locations.Components
{
    public class ResearchComponent : LocationBuildingComponent, IUpdateFinishTime
	{
        [Inject]
        private UnitRecordMap _unitMap;
        [Inject]
        private UnitItemRecordMap _unitItemMap;
        [Inject]
        private SpellRecordMap _spellMap;
        [Inject]
        private ResearchLogic _researchLogic;
        [Inject]
        private LevelManager _levelManager;
        [Inject]
        private LocalizationManager _localizationManager;
        [Inject]
        private ISpriteManager _spriteManager;
        [Inject]
        private LocationUpgradeLogic _upgradeLogic;
        [Inject]
        private LocationBuildingManager _buildingManager;
        [Inject] RequirementRecordMap RequirementRecordMap;

	    private HealthComponent _healthComponent;
        /// <summary>
        /// Absolute point on TimeManager.unscaledTime when the research ends; _remainingTime holds
        /// the same deadline as a duration, and only SetTime, UpdateFinishTime, Research and
        /// StartResearch keep the two in step.
        /// </summary>
        private float _finishTime;        
        private float _remainingTime;
        private float _totalTime;
        private ResearchType _type;
        private int _id;       
        /// <summary>
        /// Caches the result of IsAvailableUpgrade; it is valid only while _isValidAvailable is
        /// true, which Reset, Research and UpgradeHandler clear to force a rescan of the records.
        /// </summary>
        private bool _isAvailableUpgrade;
        private bool _isValidAvailable;
        /// <summary>
        /// Set once the upgrade UI has been hidden, so ValidateBubble does not repeat the hide call
        /// on every frame.
        /// </summary>
        private bool _isHided;
        private bool _isPaused;

        public ResearchComponent()
        {
        }

        protected override void Initialize()
        {
            base.Initialize();

            _healthComponent = GetComponent<HealthComponent>();
            _upgradeLogic.CHANGE += UpgradeHandler;
        }

        public override void Dispose()
        {
            base.Dispose();

            Reset();
        }

        public void Reset()
        {
            _id = 0;
            _type = ResearchType.Unit;
            _remainingTime = 0;
            _finishTime = 0;
            _totalTime = 0;
            _isValidAvailable = false;
            _isPaused = false;
            ValidateBubble();
        }

        /// <summary>
        /// Recomputes the remaining duration from the stored deadline and clears the pause flag;
        /// e.g. finish 130 at clock 100 gives 30, while at clock 140 it gives -10, which makes
        /// IsResearch false.
        /// </summary>
        public void SetTime()
        {
            float time = TimeManager.unscaledTime;
            
            _remainingTime = _finishTime - time;
            _isPaused = false;            
        }

        /// <summary>
        /// Rebases the deadline on the current clock from the stored remaining duration, so time
        /// that passed while the duration was held fixed is not counted; e.g. 30 remaining at clock
        /// 200 gives a finish of 230.
        /// </summary>
        public void UpdateFinishTime()
        {            
            _finishTime = _remainingTime + TimeManager.unscaledTime;            
        }     

        public void LevelUp(int id)
        {
            _levelManager.LevelUp(_type, id);
        }

        /// <summary>
        /// Restores a research already under way with a known remaining duration, without telling
        /// the level manager to start; the total still comes from the level manager so progress is
        /// measured against the full length.
        /// </summary>
        public void Research(ResearchType type, int id, float remainingTime)
        {
            _type = type;
            _id = id;            
            _isValidAvailable = false;
            _isPaused = false;
            _remainingTime = remainingTime;
            _finishTime = TimeManager.unscaledTime + remainingTime;
            _totalTime = _levelManager.GetTime(type, id);
            UpdateCurrentIcon();
            
            ValidateBubble();
        }

        /// <summary>
        /// Begins a new research: the full duration from the level manager becomes both the
        /// remaining and the total time, and StartLevelUp is called before the timers are set.
        /// </summary>
        public void StartResearch(ResearchType type, int id)
        {
            _type = type;
            _id = id;            
            float time = _levelManager.GetTime(type, id);
            _levelManager.StartLevelUp(type, id);
            _isPaused = false;
            _remainingTime = time;
            _finishTime = TimeManager.unscaledTime + time;
            _totalTime = time;
            UpdateCurrentIcon();

            ValidateBubble();
        }

        /// <summary>
        /// Reports completion before Reset, because Reset clears the _type and _id that the level
        /// manager call needs.
        /// </summary>
        public void Finish()
        {
            _levelManager.Finish(_type, _id);            

            Reset();
        }

        /// <summary>
        /// Unlike Finish, drops the research without notifying the level manager.
        /// </summary>
        public void Cancel()
        {            
            Reset();
        }

        public bool IsPaused
        {
            get
            {
                return _isPaused;
            }
            set
            {
                _isPaused = value;
            }
        }

        public float RemainingTime
        {
            get
            {
                return _remainingTime;
            }
        }

        public float TotalTime
        {
            get
            {
                return _totalTime;
            }
        }

        /// <summary>
        /// Research counts as running only while the stored remaining duration is positive, so
        /// noticing that the deadline passed depends on SetTime being called.
        /// </summary>
        public bool IsResearch
        {
            get
            {
                return _remainingTime > 0f;
            }
        }       

        public ResearchType Type
        {
            get
            {
                return _type;
            }
        }

        public int Id
        {
            get
            {
                return _id;
            }
        }

        /// <summary>
        /// Reads the prefab name of the next level (current level plus one) from the record map
        /// matching Type; a type without a case leaves the name null.
        /// </summary>
        private void UpdateCurrentIcon()
        {            
            string iconName = null;
            int level = _levelManager.GetLevel(Type, _id);

            switch (Type)
            {
                case ResearchType.Unit:
                    {
                        iconName = _unitMap.GetById(_id).GetLevelInfo(level + 1).prefabInfo;                        
                    }
                    break;
                case ResearchType.Spell:
                    {
                        iconName = _spellMap.GetById(_id).GetLevel(level + 1).prefabShop;
                    }
                    break;
                case ResearchType.HeroItem:
                    {
                        iconName = _unitItemMap.GetById(_id).GetLevel(level + 1).prefab;                        
                    }
                    break;
            }
        }        

        void Update()
        {
            ValidateBubble();
        }      

        /// <summary>
        /// An upgrade of any Barrack, Academy or Bastion may change which levels can be researched,
        /// so the cached availability is invalidated.
        /// </summary>
        void UpgradeHandler(int objectId)
        {
            var locationBuilding = _buildingManager.Get(objectId);
            var type = locationBuilding.BuildingInfo.type;
            if (type == (int) Pirates.Types.BuildingType.Barrack || type == (int) Pirates.Types.BuildingType.Academy || type == (int) Pirates.Types.BuildingType.Bastion)
            {
                _isValidAvailable = false;
            }
        }

        private void ValidateBubble()
        {
            if (LocationBuilding && LocationBuilding.IsUpgrading) return;
            
            if (IsResearch && !IsPaused)
            {
                UpdateBubbleProgress();
            }
            else
            {
				if (UIController == null)
					return;

                // When some level can still be researched the upgrade UI is left as it is rather
                // than hidden.
                if (IsAvailableUpgrade)
                {
                    return;
                }

                if (!_isHided)
                {
                    UIController.HideUpgradeUI(true);
                    _isHided = true;
                }
            }
        }

        private void UpdateBubbleProgress()
        {
        }

        private bool IsAvailableUpgrade
        {
            get
            {
                // A paused component reports nothing available and leaves the cache untouched.
                if (IsPaused)
                {
                    return false;
                }

                if (_isValidAvailable)
                {
                    return _isAvailableUpgrade;
                }

                _isValidAvailable = true;

                // Bastion buildings check only hero items; other buildings are available if any
                // unit or, failing that, any spell has a next level.
                if (LocationBuilding.BuildingInfo.type == (int) Pirates.Types.BuildingType.Bastion)
                {
                    _isAvailableUpgrade = AvailableHeroItems;
                    return _isAvailableUpgrade;
                }

                if (AvailableUnits)
                {
                    _isAvailableUpgrade = true;
                    return _isAvailableUpgrade;
                }

                if(AvailableSpells)
                {
                    _isAvailableUpgrade = true;
                    return _isAvailableUpgrade;
                }

                _isAvailableUpgrade = false;
                return _isAvailableUpgrade;
            }
        }
     

        private bool AvailableUnits
        {
            get
            {
                // Only units whose buildingId is 14 are considered; the first one below MaxLevel
                // that has a record for the next level makes this true, e.g. level 3 with MaxLevel
                // 5 looks up level 4.
                foreach (var unitInfo in _unitMap.Collection)
                {
                    if (unitInfo.buildingId != 14)
                    {
                        continue;
                    }

                    int currentLevel = _levelManager.GetLevel(ResearchType.Unit, unitInfo.id);
                    if (currentLevel == unitInfo.MaxLevel)
                    {
                        continue;
                    }

                    var unitLevelInfo = unitInfo.GetLevelInfo(currentLevel + 1);
                    if (unitLevelInfo == null)
                    {
                        continue;
                    }

                    return true;
                }

                return false;
            }
        }

        private bool AvailableSpells
        {
            get
            {
                // Same rule as AvailableUnits, but over every spell record with no building
                // filter.
                foreach (SpellRecord spellInfo in _spellMap.Collection)
                {
                    int currentLevel = _levelManager.GetLevel(ResearchType.Spell, spellInfo.id);
                    if (currentLevel == spellInfo.MaxLevel)
                    {
                        continue;
                    }

                    var spellLevelInfo = spellInfo.GetLevel(currentLevel + 1);
                    if (spellLevelInfo == null)
                    {
                        continue;
                    }

                    return true;
                }

                return false;
            }
        }
     
        private bool AvailableHeroItems
        {
            get
            {
                return false;
            }
        }
    }
}
