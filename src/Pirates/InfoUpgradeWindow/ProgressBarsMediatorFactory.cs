/*
 * Builds a registry that maps string row ids to mediators for the info/upgrade panel, and defines
 * those mediators. An id can be narrowed by building type and by game state. Initialize creates
 * one mediator per mapping, injects its dependencies, stamps its id and stores it under a
 * ProgressBarConfiguration key. GetProgressBarMediator and GetTextMediator later scan those
 * entries for the first one whose rules accept the requested id, type and state, and hand back
 * that same shared instance on every lookup. Many of the progress-bar mediators read the
 * building's current, next and maximum level records. They show the current value as a fraction of
 * the maximum, plus the gain the next upgrade would bring.
 */
using System.Collections.Generic;
using System.Linq;
using Injection;
using Locations;
using Pirates.Records;
using Pirates.Mediators;
using Pirates.UI.Mediators;
using Pirates.Types;
using Pirates.Managers;

namespace Pirates.InfoUpgradeWindow
{
    /// <summary>
    /// Must receive its own injection before Initialize runs, because every mapping injects its
    /// mediator through _inject; the parameters container does this in its Mediate.
    /// </summary>
    public class ProgressBarsMediatorFactory
    {
        [Inject]
        IInject _inject;

        /// <summary>
        /// Keys are fresh ProgressBarConfiguration objects that do not override Equals or
        /// GetHashCode, so they compare by reference. Add therefore never rejects a repeated id,
        /// and the lookups cannot use hashing; they enumerate every entry instead.
        /// </summary>
        Dictionary<ProgressBarConfiguration, InfoUpgradeProgressBarBaseMediator> _prograssBarsCollection = new Dictionary<ProgressBarConfiguration, InfoUpgradeProgressBarBaseMediator>();
        /// <summary>
        /// Text rows are kept apart from progress rows, so the same id could be registered in both
        /// dictionaries without either lookup seeing the other's entries.
        /// </summary>
        Dictionary<ProgressBarConfiguration, InfoUpgardeTextMediatorBase> _textBarsCollection = new Dictionary<ProgressBarConfiguration, InfoUpgardeTextMediatorBase>();

        /// <summary>
        /// Registers every row mediator once. Calling it a second time would add a second set of
        /// entries, because keys never collide. Every mapping here passes null for states, so each
        /// one matches any game state.
        /// </summary>
        public void Initialize()
        {
            // Progress bars mapping:
            // ID - progress bar id
            // BUILDING TYPE(s) - building types when this progress bar should be mapped
            // MEDIATOR - mediator responsible for setting data
            // GAME STATE(s) - game states when this progress bar definition should be mapped

            MapProgressBar(
                "buildgin_damage_per_shot",
                new int[] { Pirates.Types.BuildingType.Defence.Value },
                new BuildingDamagePerShopPBMediator(),
                null
                );

            MapProgressBar(
                "building_buff_academy",
                null,
                new BuildingBuffAcademyPBMediator(),
                null
                ); 
            
            MapProgressBar(
                "building_buff_forge",
                null,
                new BuildingBuffForgePBMediator(),
                null
                );

            // Creates a second BuildingBuffForgePBMediator instance, separate from the one above,
            // so each of the two ids owns its own mediator and view binding.
            MapProgressBar(
                "building_unit_buff",
                null,
                new BuildingBuffForgePBMediator(),
                null
                );

            MapProgressBar(
                "building_buff_gymnos",
                null,
                new BuildingBuffGymnosPBMediator(),
                null
                );

            MapProgressBar(
                "building_buff_market",
                null,
                new BuildingBuffMarketPBMediator(),
                null
                );

            MapProgressBar(
                "building_capacity",
                null,
                new BuildingCapacityPBMediator(),
                null
                );

            MapProgressBar(
                "building_capacity_march",
                null,
                new BuildingCapacityMarchPBMediator(),
                null
                );
            
            MapProgressBar(
                "building_capacity_unit",
                null,
                new BuildingCapacityUnitPBMediator(),
                null
                );

            // Only Bomb buildings match this id; a building of any other type that lists
            // building_damage gets null back, and its row is skipped.
            MapProgressBar(
                "building_damage",
                new int[] { Pirates.Types.BuildingType.Bomb.Value },
                new BuildingDamagePBMediator(),
                null
                );

            MapProgressBar(
                "building_hp",
                null,
                new BuildingHealthPBMediator(),
                null
                );
            
            MapProgressBar(
                "building_param_market",
                null,
                new BuildingParamMarketPBMediator(),
                null
                );
            
            MapProgressBar(
                "building_param_war",
                null,
                new BuildingParamWarPBMediator(),
                null
                );
            
            MapProgressBar(
                "building_param_war_radius",
                null,
                new BuildingParamWarRadiusPBMediator(),
                null
                );

            // Gated to ResourceMine buildings only; every other type asking for this id gets null.
            MapProgressBar(
                "building_perfomance",
                new int[] { Pirates.Types.BuildingType.ResourceMine.Value },
                new BuildingPerformansePBMediator(),
                null
                );
            
            // This entry and the next are both gated to Bomb buildings, like building_damage
            // above.
            MapProgressBar(
                "building_recharge_price",
                new int[] { Pirates.Types.BuildingType.Bomb.Value },
                new BuildingRechargePricePBMediator(),
                null
                );

            MapProgressBar(
                "building_capacity_damage",
                new int[] { Pirates.Types.BuildingType.Bomb.Value },
                new BuildingCapacityDamagePBMediator(),
                null
                );

            // Text bars:

            MapTextBar(
                "building_damage_type",
                null,
                new BuildingDamageTypeTBMediator(),
                null
                );
            
            // None of the text rows has a building-type or state gate, so any building whose
            // record lists one of these ids gets that row.
            MapTextBar(
                "building_exp",
                null,
                new BuildingHeroExpTBMediator(),
                null
                );
            
            MapTextBar(
                "building_garrison",
                null,
                new BuildingGarrisonRadiusTBMediator(),
                null
                );
            
            MapTextBar(
                "building_radius",
                null,
                new BuildingRadiusTBMediator(),
                null
                );
            
            MapTextBar(
                "building_rating",
                null,
                new BuildingRatingTBMediator(),
                null
                );
        }

        /// <summary>
        /// Injects before storing, so the mediator's injected fields are ready by the time the
        /// container calls Mediate and SetBuilding. SetId hands the mediator its id, and the same
        /// id goes into the key for lookup. A null or empty buildingType array makes the entry
        /// match any type. States defaults to null, which means any state.
        /// </summary>
        void MapProgressBar(string id, int[] buildingType, InfoUpgradeProgressBarBaseMediator mediator, int[] states = null)
        {
            _inject.Inject(mediator);
            mediator.SetId(id);
            _prograssBarsCollection.Add(new ProgressBarConfiguration(id, buildingType, states), mediator);
        }

        /// <summary>
        /// Same steps as MapProgressBar, but the entry goes into the text dictionary, and the
        /// mediator is a text mediator.
        /// </summary>
        void MapTextBar(string id, int[] buildingType, InfoUpgardeTextMediatorBase mediator, int[] states = null)
        {
            _inject.Inject(mediator);
            mediator.SetId(id);
            _textBarsCollection.Add(new ProgressBarConfiguration(id, buildingType, states), mediator);
        }

        /// <summary>
        /// Returns the first entry found that meets three tests. Its id must equal the given id. If
        /// it has a type list, that list must contain buildingType. If its state list is not null,
        /// that list must contain gameState. A non-null but empty state list therefore matches no
        /// state. Example: asking for building_damage with the Defence type fails the type test on
        /// the only building_damage entry, so the result is null. A hit returns the shared
        /// instance, not a copy.
        /// </summary>
        public InfoUpgradeProgressBarBaseMediator GetProgressBarMediator(string id, int buildingType, int gameState)
        {
            foreach (KeyValuePair<ProgressBarConfiguration, InfoUpgradeProgressBarBaseMediator> kvp in _prograssBarsCollection)
            {
                if (kvp.Key.Id == id)
                {
                    if ((kvp.Key.UseBuildingType && kvp.Key.BuildingTypes.Contains(buildingType)) || !kvp.Key.UseBuildingType)
                    {
                        if (kvp.Key.GameStates == null || (kvp.Key.GameStates != null && kvp.Key.GameStates.Contains(gameState)))
                        {
                            return kvp.Value;
                        }
                    }
                }
            }

            // Null tells the caller that no row should be created for this id in this building
            // type and state.
            return null;
        }

        /// <summary>
        /// Applies the same three matching tests as GetProgressBarMediator, but over the text-row
        /// entries.
        /// </summary>
        public InfoUpgardeTextMediatorBase GetTextMediator(string id, int buildingType, int gameState)
        {
            foreach (KeyValuePair<ProgressBarConfiguration, InfoUpgardeTextMediatorBase> kvp in _textBarsCollection)
            {
                if (kvp.Key.Id == id)
                {
                    if ((kvp.Key.UseBuildingType && kvp.Key.BuildingTypes.Contains(buildingType)) || !kvp.Key.UseBuildingType)
                    {
                        if (kvp.Key.GameStates == null || (kvp.Key.GameStates != null && kvp.Key.GameStates.Contains(gameState)))
                        {
                            return kvp.Value;
                        }
                    }
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Holds the matching rule for one registered row. Its fields are set only in the constructor;
    /// the getters hand out the stored arrays themselves rather than copies.
    /// </summary>
    public class ProgressBarConfiguration
    {
        int[] _buildingTypes = null;
        int[] _gameStateList = null;
        bool _useBuildingType = false;

        string _id = string.Empty;

        public ProgressBarConfiguration(string id, int[] buildingTypes, int[] states)
        {
            _buildingTypes = buildingTypes;
            _id = id;
            // An empty array is treated like null here, so new int[0] means any building type
            // rather than no building type.
            _useBuildingType = (buildingTypes != null && buildingTypes.Length > 0);
            // Stored as passed: null means any state, while an empty array means no state can
            // match.
            _gameStateList = states;
        }

        public string Id { get { return _id; } }
        public int[] BuildingTypes { get { return _buildingTypes; } }
        public int[] GameStates { get { return _gameStateList; } }
        public bool UseBuildingType { get { return _useBuildingType; } }
    }
}

namespace Pirates.UI.Mediators
{
    public class BuildingBonusPBMediator : InfoUpgradeProgressBarBaseMediator
    {
        [Inject]
        BuffManager _buffManager;

        public override void SetBuilding(LocationBuilding currentBuilding)
        {
            if (currentBuilding == null) return;
           
        }
    }

    /// <summary>
    /// Each of the four buff mediators hands the whole job to the base class's SetBaseBuffs. They
    /// differ only in type, and three of them are each mapped under their own id in Initialize.
    /// </summary>
    public class BuildingBuffAcademyPBMediator : InfoUpgradeProgressBarBaseMediator
    {
        public override void SetBuilding(LocationBuilding currentBuilding)
        {
            SetBaseBuffs(currentBuilding);
        }
    }

    public class BuildingBuffForgePBMediator : InfoUpgradeProgressBarBaseMediator
    {
        public override void SetBuilding(LocationBuilding currentBuilding)
        {
            SetBaseBuffs(currentBuilding);
        }
    }

    public class BuildingBuffGymnosPBMediator : InfoUpgradeProgressBarBaseMediator
    {
        public override void SetBuilding(LocationBuilding currentBuilding)
        {
            SetBaseBuffs(currentBuilding);
        }
    }

    public class BuildingBuffMarketPBMediator : InfoUpgradeProgressBarBaseMediator
    {
        public override void SetBuilding(LocationBuilding currentBuilding)
        {
            SetBaseBuffs(currentBuilding);
        }
    }
}

namespace Pirates.Mediators
{
    /// <summary>
    /// Each cache mediator forwards straight to the base SetBuilding and adds no behaviour of its
    /// own.
    /// </summary>
    public class BuildingCacheFoodPBMediator : Pirates.UI.Mediators.InfoUpgradeProgressBarBaseMediator
    {
        public override void SetBuilding(Locations.LocationBuilding currentBuilding)
        {
            base.SetBuilding(currentBuilding);
        }
    }

    public class BuildingCacheOrePBMediator : Pirates.UI.Mediators.InfoUpgradeProgressBarBaseMediator
    {
        public override void SetBuilding(Locations.LocationBuilding currentBuilding)
        {
            base.SetBuilding(currentBuilding);
        }
    }
}

namespace Pirates.UI.Mediators
{
    public class BuildingCacheSilverPBMediator : InfoUpgradeProgressBarBaseMediator
    {
        public override void SetBuilding(LocationBuilding currentBuilding)
        {
            base.SetBuilding(currentBuilding);
        }
    }

    public class BuildingCacheStonePBMediator : InfoUpgradeProgressBarBaseMediator
    {
        public override void SetBuilding(LocationBuilding currentBuilding)
        {
            base.SetBuilding(currentBuilding);
        }
    }

    public class BuildingCacheWoodPBMediator : InfoUpgradeProgressBarBaseMediator
    {
        public override void SetBuilding(LocationBuilding currentBuilding)
        {
            base.SetBuilding(currentBuilding);
        }
    }

    /// <summary>
    /// Draws a building's damage as a fraction of its max-level damage, next to the gain the next
    /// level would bring.
    /// </summary>
    public class BuildingCapacityDamagePBMediator : InfoUpgradeProgressBarBaseMediator
    {
        public override void SetBuilding(LocationBuilding currentBuilding)
        {
            if (currentBuilding == null) return;

            BuildingRecord buildingRecord = currentBuilding.BuildingInfo;
            BuildingLevelRecord currentLevel = buildingRecord.GetLevel(currentBuilding.Level);
            // Fetched before the max-level test, but it is read only in the else branch; at the
            // maximum level its value is never used.
            BuildingLevelRecord nextLevel = buildingRecord.GetLevel(currentBuilding.Level + 1);
            BuildingLevelRecord maxLevel = buildingRecord.GetLevel(buildingRecord.MaxLevel);

            // The float cast makes the division fractional. Example: current damage 40, next 60,
            // max 100 gives a first bar of 0.4 with text 40, then a second bar of 0.6 with
            // separator + and text 20.
            float pbValue = (float)currentLevel.damage / maxLevel.damage;
            _view.SetProgressBarValue(pbValue);
            _view.SetFirstText(currentLevel.damage.ToString());

            // At or beyond MaxLevel there is no upgrade to preview, so the second bar is set to 0
            // and the separator and second text are blanked.
            if (currentBuilding.Level >= buildingRecord.MaxLevel)
            {
                _view.SetSecondProgressBarValue(0);
                _view.SetSeparatorChar(string.Empty);
                _view.SetSecondText(string.Empty);
            }
            else
            {
                float pbSecondValue = (float)nextLevel.damage / maxLevel.damage;
                int change = nextLevel.damage - currentLevel.damage;

                _view.SetSecondProgressBarValue(pbSecondValue);
                _view.SetSeparatorChar("+");
                _view.SetSecondText(change.ToString());
            }
        }
    }

    /// <summary>
    /// Uses the same current/next/max layout as the damage bar, but over capacity, and it returns
    /// early when BuildingInfo is null.
    /// </summary>
    public class BuildingCapacityMarchPBMediator : InfoUpgradeProgressBarBaseMediator
    {
        public override void SetBuilding(LocationBuilding currentBuilding)
        {
            if (currentBuilding == null) return;

            BuildingRecord buildingRecord = currentBuilding.BuildingInfo;
            if (buildingRecord == null) return;

            BuildingLevelRecord currentLevel = buildingRecord.GetLevel(currentBuilding.Level);
            BuildingLevelRecord nextLevel = buildingRecord.GetLevel(currentBuilding.Level + 1);
            BuildingLevelRecord maxLevel = buildingRecord.GetLevel(buildingRecord.MaxLevel);

            float pbValue = (float)currentLevel.capacity / maxLevel.capacity;
            _view.SetProgressBarValue(pbValue);
            _view.SetFirstText(currentLevel.capacity.ToString());

            if (currentBuilding.Level >= buildingRecord.MaxLevel)
            {
                _view.SetSecondProgressBarValue(0);
                _view.SetSeparatorChar(string.Empty);
                _view.SetSecondText(string.Empty);
            }
            else
            {
                float pbSecondValue = (float)nextLevel.capacity / maxLevel.capacity;
                int change = nextLevel.capacity - currentLevel.capacity;

                _view.SetSecondProgressBarValue(pbSecondValue);
                _view.SetSeparatorChar("+");
                _view.SetSecondText(change.ToString());
            }
        }
    }

    /// <summary>
    /// Capacity bar that also swaps the bar icon according to the resource the building record
    /// names.
    /// </summary>
    public class BuildingCapacityPBMediator : InfoUpgradeProgressBarBaseMediator
    {
        [Inject]
        global::Utilities.ISpriteManager _spriteManager;

        /// <summary>
        /// Maps a record's resourceId to a sprite name. It is filled in the constructor, so it is
        /// ready before injection or any SetBuilding call.
        /// </summary>
        Dictionary<int, string> _iconCollection = new Dictionary<int, string>();

        public BuildingCapacityPBMediator()
        {
            _iconCollection.Add(2, "building_capacity_food");
            _iconCollection.Add(6, "building_capacity_gold");
            _iconCollection.Add(4, "building_capacity_iron");
            _iconCollection.Add(5, "building_capacity_stone");
            _iconCollection.Add(3, "building_capacity_wood");
        }

        public override void SetBuilding(LocationBuilding currentBuilding)
        {
            if (currentBuilding == null) return;

            // A resourceId of 0 or below skips the icon step. The icon is also left unchanged when
            // the sprite manager returns null, so the view keeps whatever icon it had.
            if (currentBuilding.BuildingInfo.resourceId > 0)
            {
                UnityEngine.AsyncSprite icon = _spriteManager.GetSprite(_iconCollection.GetValue(currentBuilding.BuildingInfo.resourceId));

                if (icon != null)
                {
                    _view.SetProgressBarIcon(icon);
                }
            }

            BuildingRecord buildingRecord = currentBuilding.BuildingInfo;
            if (buildingRecord == null) return;

            BuildingLevelRecord currentLevel = buildingRecord.GetLevel(currentBuilding.Level);
            BuildingLevelRecord nextLevel = buildingRecord.GetLevel(currentBuilding.Level + 1);
            BuildingLevelRecord maxLevel = buildingRecord.GetLevel(buildingRecord.MaxLevel);

            // Example: capacity 500 against a max of 2000 gives a bar of 0.25; a next level of 800
            // gives a second bar of 0.4 and a gain of +300.
            float pbValue = (float)currentLevel.capacity / maxLevel.capacity;
            _view.SetProgressBarValue(pbValue);
            _view.SetFirstText(currentLevel.capacity.ToString());

            if (currentBuilding.Level >= buildingRecord.MaxLevel)
            {
                _view.SetSecondProgressBarValue(0);
                _view.SetSeparatorChar(string.Empty);
                _view.SetSecondText(string.Empty);
            }
            else
            {
                float pbSecondValue = (float)nextLevel.capacity / maxLevel.capacity;
                int change = nextLevel.capacity - currentLevel.capacity;

                _view.SetSecondProgressBarValue(pbSecondValue);
                _view.SetSeparatorChar("+");
                _view.SetSecondText(change.ToString());
            }
        }
    }

    /// <summary>
    /// Mapped to building_capacity_unit. It inherits the resource-icon lookup and the capacity
    /// layout unchanged.
    /// </summary>
    public class BuildingCapacityUnitPBMediator : BuildingCapacityPBMediator
    {
    }

    /// <summary>
    /// Used for building_damage, which only Bomb buildings match. It uses the same arithmetic and
    /// max-level blanking as the capacity-damage bar.
    /// </summary>
    public class BuildingDamagePBMediator : InfoUpgradeProgressBarBaseMediator
    {
        public override void SetBuilding(LocationBuilding currentBuilding)
        {
            if (currentBuilding == null) return;

            BuildingRecord buildingRecord = currentBuilding.BuildingInfo;
            BuildingLevelRecord currentLevel = buildingRecord.GetLevel(currentBuilding.Level);
            BuildingLevelRecord nextLevel = buildingRecord.GetLevel(currentBuilding.Level + 1);
            BuildingLevelRecord maxLevel = buildingRecord.GetLevel(buildingRecord.MaxLevel);

            float pbValue = (float)currentLevel.damage / maxLevel.damage;
            _view.SetProgressBarValue(pbValue);
            _view.SetFirstText(currentLevel.damage.ToString());

            if (currentBuilding.Level >= buildingRecord.MaxLevel)
            {
                _view.SetSecondProgressBarValue(0);
                _view.SetSeparatorChar(string.Empty);
                _view.SetSecondText(string.Empty);
            }
            else
            {
                float pbSecondValue = (float)nextLevel.damage / maxLevel.damage;
                int change = nextLevel.damage - currentLevel.damage;

                _view.SetSecondProgressBarValue(pbSecondValue);
                _view.SetSeparatorChar("+");
                _view.SetSecondText(change.ToString());
            }
        }
    }

    /// <summary>
    /// Damage bar for the Defence-only id. Unlike BuildingDamagePBMediator, it returns early when
    /// BuildingInfo is null.
    /// </summary>
    public class BuildingDamagePerShopPBMediator : InfoUpgradeProgressBarBaseMediator
    {
        public override void SetBuilding(LocationBuilding currentBuilding)
        {
            if (currentBuilding == null) return;

            BuildingRecord buildingRecord = currentBuilding.BuildingInfo;
            if (buildingRecord == null) return;

            BuildingLevelRecord currentLevel = buildingRecord.GetLevel(currentBuilding.Level);
            BuildingLevelRecord nextLevel = buildingRecord.GetLevel(currentBuilding.Level + 1);
            BuildingLevelRecord maxLevel = buildingRecord.GetLevel(buildingRecord.MaxLevel);

            float pbValue = (float)currentLevel.damage / maxLevel.damage;
            _view.SetProgressBarValue(pbValue);
            _view.SetFirstText(currentLevel.damage.ToString());

            if (currentBuilding.Level >= buildingRecord.MaxLevel)
            {
                _view.SetSecondProgressBarValue(0);
                _view.SetSeparatorChar(string.Empty);
                _view.SetSecondText(string.Empty);
            }
            else
            {
                float pbSecondValue = (float)nextLevel.damage / maxLevel.damage;
                int change = nextLevel.damage - currentLevel.damage;

                _view.SetSecondProgressBarValue(pbSecondValue);
                _view.SetSeparatorChar("+");
                _view.SetSecondText(change.ToString());
            }
        }
    }

    /// <summary>
    /// A live bar. Instead of drawing once, it caches the level records and redraws on every timer
    /// tick, so the shown value follows the building's current health.
    /// </summary>
    public class BuildingHealthPBMediator : InfoUpgradeProgressBarBaseMediator
    {
        [Inject]
        global::Managers.ITimer _timer;

        LocationBuilding _currentBuilding;          // current building
        BuildingLevelRecord _currentLevel;          // build level record for current building
        BuildingLevelRecord _nextLevel;             // build level record for next building
        BuildingLevelRecord _maxLevel;              // max building record

        /// <summary>
        /// Detaches from the timer and drops the view. OnTick also checks _view, so a tick that is
        /// already on its way after this point draws nothing.
        /// </summary>
        public override void Unmediate()
        {
            _timer.TICK -= OnTick;
            _view = null;
        }

        public override void SetBuilding(LocationBuilding currentBuilding)
        {
            // Does nothing until Mediate has supplied a view, so the caller must mediate first;
            // the container does so. Nothing is drawn here: the first values appear on the next
            // tick.
            if (_view != null)
            {
                _timer.TICK += OnTick;

                _currentBuilding = currentBuilding;

                BuildingRecord buildingRecord = currentBuilding.BuildingInfo;
                _currentLevel = buildingRecord.GetLevel(_currentBuilding.Level);
                _nextLevel = buildingRecord.GetLevel(_currentBuilding.Level + 1);
                _maxLevel = buildingRecord.GetLevel(buildingRecord.MaxLevel);
            }
        }

        void OnTick()
        {
            if (_view == null) return;

            // Uses the building's live Health.Current against the max level's hitpoints. The
            // second bar and the + text, by contrast, compare the fixed next-level and
            // current-level hitpoints. Example: current level 300 hp, next 400, max 1000 gives a
            // second bar of 0.4 and text 100.
            float pbValue = _currentBuilding.Health.Current / _maxLevel.hitpoints;
            _view.SetProgressBarValue(pbValue);
            _view.SetFirstText(_currentBuilding.Health.Current.ToString());

            // Reads MaxLevel from the building on every tick rather than from a cached value.
            if (_currentBuilding.Level >= _currentBuilding.BuildingInfo.MaxLevel)
            {
                _view.SetSecondProgressBarValue(0);
                _view.SetSeparatorChar(string.Empty);
                _view.SetSecondText(string.Empty);
            }
            else
            {
                float pbSecondValue = (float)_nextLevel.hitpoints / _maxLevel.hitpoints;
                int change = _nextLevel.hitpoints - _currentLevel.hitpoints;
                
                _view.SetSeparatorChar("+");
                _view.SetSecondProgressBarValue(pbSecondValue);
                _view.SetSecondText(change.ToString());
            }
        }
    }

    /// <summary>
    /// Bar for a parameter measured from its level 1 value. It shows how far the value has already
    /// moved toward the max level's value, and it labels the next step as a reduction.
    /// </summary>
    public class BuildingParamMarketPBMediator : InfoUpgradeProgressBarBaseMediator
    {
        public override void SetBuilding(LocationBuilding currentBuilding)
        {
            if (currentBuilding == null) return;

            BuildingRecord buildingRecord = currentBuilding.BuildingInfo;
            if (buildingRecord == null) return;

            BuildingLevelRecord currentLevel = buildingRecord.GetLevel(currentBuilding.Level);
            BuildingLevelRecord nextLevel = buildingRecord.GetLevel(currentBuilding.Level + 1);
            BuildingLevelRecord maxLevel = buildingRecord.GetLevel(buildingRecord.MaxLevel);
            // Level 1 is the baseline that both bars measure from.
            BuildingLevelRecord start = buildingRecord.GetLevel(1);

            // max level
            bool isMaxLevel = currentBuilding.Level >= buildingRecord.MaxLevel;

            // calculate PB for current value
            float full = start.param - maxLevel.param >= 0 ? start.param - maxLevel.param : maxLevel.param - start.param;
            // Full is the absolute spread between level 1 and max. Example: start 30, max 10,
            // current 20 gives full 20, difference 10, a first bar of 0.5 and text 20%. A next
            // level of 15 then gives a second bar of 15/20 = 0.75, separator - and text 5%.
            float difference = (float)start.param - currentLevel.param;
            float pbFirstValue = difference / full;
            _view.SetProgressBarValue(pbFirstValue);

            _view.SetFirstText(currentLevel.param + "%");

            if (isMaxLevel)
            {
                _view.SetSecondProgressBarValue(0);
                _view.SetSeparatorChar(string.Empty);
                _view.SetSecondText(string.Empty);
            }
            else
            {
                // next level
                float fullToNextLevel = start.param - nextLevel.param;
                float pbSecondValue = fullToNextLevel / full;

                // change
                int change = System.Math.Abs(nextLevel.param - currentLevel.param);

                _view.SetSecondProgressBarValue(pbSecondValue);
                // The separator here is always -, and the change is an absolute value, so the text
                // always reads as a reduction, whichever way param moves.
                _view.SetSeparatorChar("-");
                _view.SetSecondText(change + "%");
            }
        }
    }

    /// <summary>
    /// Calls the base SetBuilding before its own checks, then draws param as a fraction of the max
    /// level's param.
    /// </summary>
    public class BuildingParamWarPBMediator : InfoUpgradeProgressBarBaseMediator
    {
        public override void SetBuilding(LocationBuilding currentBuilding)
        {
            base.SetBuilding(currentBuilding);

            if (currentBuilding == null) return;

            BuildingRecord buildingRecord = currentBuilding.BuildingInfo;
            if (buildingRecord == null) return;

            BuildingLevelRecord currentLevel = buildingRecord.GetLevel(currentBuilding.Level);
            BuildingLevelRecord nextLevel = buildingRecord.GetLevel(currentBuilding.Level + 1);
            BuildingLevelRecord maxLevel = buildingRecord.GetLevel(buildingRecord.MaxLevel);
            
            float pbValue = (float)currentLevel.param / maxLevel.param;
            _view.SetProgressBarValue(pbValue);

            _view.SetFirstText(currentLevel.param.ToString());

            if (currentBuilding.Level >= buildingRecord.MaxLevel)
            {
                _view.SetSecondProgressBarValue(0);
                _view.SetSeparatorChar(string.Empty);
                _view.SetSecondText(string.Empty);
            }
            else
            {
                float pbSecondValue = (float)nextLevel.param / maxLevel.param;
                int change = nextLevel.param - currentLevel.param;

                _view.SetSecondProgressBarValue(pbSecondValue);

                // Only a positive gain is written out. A zero or negative change leaves the
                // separator and text empty, although the second bar is still set to next divided
                // by max.
                if (change > 0)
                {
                    _view.SetSeparatorChar("+");
                    _view.SetSecondText(change.ToString());
                }
                else
                {
                    _view.SetSeparatorChar(string.Empty);
                    _view.SetSecondText(string.Empty);
                }
            }
        }
    }
}
