/*
 * Holds every actor of one fight and builds them from the defender's records and the attacker's
 * actions. Each actor kind is kept twice: an All* list whose Add hands out the FightObjectId, and
 * a live list that holds the actor under the same key. Buildings, walls and obstacles are also
 * handed to the path searcher, and the factory for each kind is resolved lazily from the injected
 * fight context. AddBuildings has to run before AddDefenseUnitsLandings, because landings find
 * their buildings through the object-id map that AddBuilding fills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Injection;
using Locations.PathSearchers;
using Pirates.Records;
using Random = Locations.PathSearchers.Random;

namespace Locations.Battle {
    public class TFightActors : IDisposable {
        /// <summary>
        /// Only set by injection, never by the constructor; the factory properties below read it on
        /// first use, so injection must happen before any Add* call.
        /// </summary>
        [Inject] FightContext _fightContext;
        [Inject] PathSearcher _pathSearcher;
        [Inject] TFightDamages _fightDamages;
        [Inject] Random _random;
        [Inject] LocationActorsObjectId _actorsObjectId;
        [Inject] FightResourcesInfo _resources;
        [Inject] BuildingRecordMap _buildingRecordMap;
        [Inject] UnitRecordMap _unitRecordMap;
        /// <summary>
        /// Fight data passed to the constructor; it supplies the defender's buildings, units,
        /// heroes and marches and is handed on to every factory.
        /// </summary>
        TFightContext _fightInfo;
        TFightBuildingsFactory _buildingFactory;
        TFightAttackUnitsFactory _attackUnitFactory;
        TFightDefenseUnitsFactory _defenseUnitFactory;
        TFightWallsFactory _wallsFactory;
        TFightTrapsFactory _trapFactory;
        TFightSpellsFactory _spellFactory;
        /// <summary>
        /// Maps a building record's ObjectId to the FightObjectId given by AllBuildings.
        /// AddBuilding fills it and AddDefenseUnitsLandings reads it. Only regular buildings are
        /// entered, not traps, walls or obstacles.
        /// </summary>
        readonly Dictionary<int, int> _buildingsMapping;
        /// <summary>
        /// Owner id to the FightObjectId of that owner's attacking hero; filled by AddAttackUnit
        /// and pruned lazily by GetHeroFightId.
        /// </summary>
        readonly Dictionary<int, int> _attackHeroesMap;

        public TFightActors(Random ARandom, TFightDamages ADamages, PathSearcher APathSearcher, 
                TFightContext AFightInfo) {
            _random = ARandom;
            _fightDamages = ADamages;
            _pathSearcher = APathSearcher;
            _fightInfo = AFightInfo;
            InitialBuildingsCount = 0;
            AttackUnits = new TFightUnits();
            AllAttackUnits = new TFightUnits();
            DefenseUnits = new TFightUnits();
            AllDefenseUnits = new TFightUnits();
            AllBuildings = new TFightBuildings();
            Buildings = new TFightBuildings();
            DefenseBuildings = new TFightBuildings();
            _buildingsMapping = new Dictionary<int, int>();
            _attackHeroesMap = new Dictionary<int, int>();
            Spells = new TFightSpells();
            AllSpells = new TFightSpells();
            Walls = new TFightWalls();
            Traps = new TFightTraps();
            AllTraps = new TFightTraps();
            UnitsLandings = new TFightDefenseUnitsLandings();
            ResourcesGained = new IntValidateDictionary();
            GeodataChanged = false;
        }

        public Random Random {
            get {
                return _random;
            }
        }

        public LocationActorsObjectId ActorsObjectId {
            get {
                return (_actorsObjectId);
            }
        }
        public TFightDamages Damages {
            get {
                return (_fightDamages);
            }
        }
        public PathSearcher PathSearcher {
            get {
                return (_pathSearcher);
            }
        }
        public FightResourcesInfo Resources {
            get {
                return (_resources);
            }
        }
        public int InitialBuildingsCount {
            get;
            private set;
        }
        public bool GeodataChanged {
            get;
            set;
        }
        public TFightDefenseUnitsLandings UnitsLandings {
            get;
            private set;
        }
        public TFightUnits AllAttackUnits {
            get;
            private set;
        }
        public TFightUnits AttackUnits {
            get;
            private set;
        }
        public TFightUnits AllDefenseUnits {
            get;
            private set;
        }
        public TFightUnits DefenseUnits {
            get;
            private set;
        }
        public TFightBuildings AllBuildings {
            get;
            private set;
        }
        public TFightBuildings Buildings {
            get;
            private set;
        }
        public TFightBuildings DefenseBuildings {
            get;
            private set;
        }
        public TFightSpells AllSpells {
            get;
            private set;
        }
        public TFightSpells Spells {
            get;
            private set;
        }
        public TFightWalls Walls {
            get;
            private set;
        }
        TFightTraps AllTraps {
            get;
            set;
        }
        public TFightTraps Traps {
            get;
            private set;
        }
        public IntValidateDictionary ResourcesGained {
            get;
            private set;
        }
        public bool CheckRandomForZero(int range) {
            return (_random.Next(range) == 0);
        }

        /// <summary>
        /// Returns -1 when the owner never had a hero or when its hero is no longer live in
        /// AttackUnits. In the second case the stale map entry is removed, so later calls miss at
        /// once.
        /// </summary>
        public int GetHeroFightId(int ownerId) {
            int LResult;
            if (!_attackHeroesMap.TryGetValue(ownerId, out LResult)) {
                return -1;
            }
            if (AttackUnits.ContainsKey(LResult)) {
                return LResult;
            }
            _attackHeroesMap.Remove(ownerId);
            return -1;
        }
        /// <summary>
        /// ptNone, ptResources and ptDefense are counted by the path searcher and ptWall by the
        /// Walls collection; any other value gives 0.
        /// </summary>
        public int GetBuildingsCount(TPreferredTarget preferredType) {
            int LResult = 0;
            switch (preferredType) {
                case TPreferredTarget.ptNone:
                case TPreferredTarget.ptResources:
                case TPreferredTarget.ptDefense:
                    LResult = _pathSearcher.BuildingsCount(preferredType);
                    break;
                case TPreferredTarget.ptWall:
                    LResult = Walls.Count;
                    break;
            }
            return (LResult);
        }
        /// <summary>
        /// Scales the point down by 8 and tests it against each live building's square, which
        /// starts at BaseBuilding.Coords and spans SquareSize cells in x and y. Example: coords
        /// (80, 40) become (10, 5); a building at (9, 4) with size 3 gives delta (1, 1), inside
        /// 0..2, so its id is returned. The first match wins, destroyed buildings are not searched,
        /// and -1 means no hit.
        /// </summary>
        public int GetBuildingByCoords(Point coords) {
            int LResult = -1;
            TFightBuildings LBuildings = this.Buildings;
            Point LCoords = coords / 8;
            foreach (TFightBuildingBase LBuilding in LBuildings) {
                Point LDelta = LCoords - LBuilding.BaseBuilding.Coords;
                int LSquareSize = LBuilding.BaseBuilding.SquareSize;
                if (LDelta.x >= 0 && LDelta.x < LSquareSize && LDelta.y >= 0 && LDelta.y < LSquareSize) {
                    return (LBuilding.FightObjectId);
                }
            }
            return LResult;
        }
        /// <summary>
        /// Share of the initial buildings that are no longer live, as a whole percentage; e.g. 15
        /// live out of 20 gives 100 * (1 - 0.75) = 25.
        /// </summary>
        public int DamagePercent {
            get {
                return (MathHelper.Round(100 * (1 - Buildings.Count / (double) AllBuildings.Count)));
            }
        }
        /// <summary>
        /// Resources checks the building type in AllBuildings, so a destroyed building can still
        /// count as preferred. Defense checks membership in the live DefenseBuildings. Any other
        /// target type gives false.
        /// </summary>
        public bool IsBuildingPreferred(PreferredTarget preferredType, int targetId) {
            bool LResult = false;
            switch (preferredType) {
                case PreferredTarget.Resources:
                    LResult = (new[] { TBuildingType.btResourceMine, TBuildingType.btSupplyDepot }).Contains(AllBuildings[targetId].BaseBuilding.BuildingType);
                    break;
                case PreferredTarget.Defense:
                    LResult = DefenseBuildings.ContainsKey(targetId);
                    break;
            }
            return (LResult);
        }
        public bool IsActiveDamageSpells {
            get {
                return Spells.IsActiveDamageSpells;
            }
        }

        /// <summary>
        /// The order of these steps matters: the id from AllBuildings must exist before it is
        /// reused as the key in Buildings, DefenseBuildings and the object-id map. A duplicate
        /// record ObjectId makes the map's Dictionary.Add throw. The path searcher gets the
        /// building as visible unless the actor is invisible.
        /// </summary>
        void AddBuilding(FightBuildingInfo buildingInfo) {
            TFightBuildingBase LBuilding = BuildingsFactory.Instantiate(buildingInfo, this, _fightInfo);
            LBuilding.FightObjectId = AllBuildings.Add(LBuilding);
            Buildings.Add(LBuilding.FightObjectId, LBuilding);
            _buildingsMapping.Add(buildingInfo.ObjectId, LBuilding.FightObjectId);
            InitialBuildingsCount++;
            switch (buildingInfo.BuildingType) {
                case TBuildingType.btDefense:
                    DefenseBuildings.Add(LBuilding.FightObjectId, LBuilding);
                    break;
            }
            PathSearcher.AddBuilding(buildingInfo, LBuilding.FightObjectId, !LBuilding.IsInvisible);
        }
        /// <summary>
        /// Traps with no shots are not created at all. The others get their id from AllTraps and
        /// are never handed to the path searcher.
        /// </summary>
        void AddTrap(FightBuildingInfo buildingInfo) {
            if (buildingInfo.Shots == 0) {
                return;
            }
            TFightTrapBase LTrap = TrapFactory.Instantiate(buildingInfo, this, _fightInfo);
            LTrap.FightObjectId = AllTraps.Add(LTrap);
            Traps.Add(LTrap.FightObjectId, LTrap);
        }
        /// <summary>
        /// No FightObjectId is assigned to the wall here; it goes into Walls, and its record goes
        /// to the path searcher as a wall.
        /// </summary>
        void AddWall(FightBuildingInfo buildingInfo) {
            TFightWallBase LWall = WallsFactory.Instantiate(buildingInfo, this, _fightInfo);
            Walls.Add(LWall);
            PathSearcher.AddWall(buildingInfo);
        }
        /// <summary>
        /// The created object is not kept in any collection; only the path searcher learns of the
        /// obstacle.
        /// </summary>
        void AddObstacle(FightBuildingInfo buildingInfo) {
            BuildingsFactory.Instantiate(buildingInfo, this, _fightInfo);
            PathSearcher.AddObstacle(buildingInfo);
        }
        /// <summary>
        /// Sorts each defender building record, by its record type, into building, trap, wall or
        /// obstacle. Flagpoles and unknown types throw NotImplementedException, while btNew1 to
        /// btNew4 are skipped. Landing geodata is initialized once, after every building, wall and
        /// obstacle has reached the path searcher.
        /// </summary>
        public void AddBuildings() {
            foreach (FightBuildingRecord LBuilding in _fightInfo.Defender.buildings) {
                BuildingRecord LBuildingRecord = _buildingRecordMap.GetBuildingRecord(LBuilding.id);
                switch (LBuildingRecord.BuildingType) {
                    case TBuildingType.btCommandCenter:
                    case TBuildingType.btArmyCamp:
                    case TBuildingType.btMarket:
                    case TBuildingType.btResourceMine:
                    case TBuildingType.btSupplyDepot:
                    case TBuildingType.btBuildersHut:
                    case TBuildingType.btMarquee:
                    case TBuildingType.btBarracks:
                    case TBuildingType.btClanCastle:
                    case TBuildingType.btDefense:
                    case TBuildingType.btHeroHouse:
                    case TBuildingType.btArtefactStore:
                    case TBuildingType.btCraftHouse:
                    case TBuildingType.btHospital:
                    case TBuildingType.btClanAttackHouse:
                    case TBuildingType.btStashHouse:
                        AddBuilding(new FightBuildingInfo(LBuilding, LBuildingRecord));
                        break;
                    case TBuildingType.btBomb:
                    case TBuildingType.btMapBomb:
                        AddTrap(new FightBuildingInfo(LBuilding, LBuildingRecord));
                        break;
                    case TBuildingType.btWall:
                        AddWall(new FightBuildingInfo(LBuilding, LBuildingRecord));
                        break;
                    case TBuildingType.btDecoration:
                    case TBuildingType.btObstacle:
                    case TBuildingType.btTrash:
                        AddObstacle(new FightBuildingInfo(LBuilding, LBuildingRecord));
                        break;
                    case TBuildingType.btFlagpole:
                        throw new NotImplementedException("TFightActors.AddBuildings: type = " + LBuildingRecord.BuildingType);
                    case TBuildingType.btNew1:
                    case TBuildingType.btNew2:
                    case TBuildingType.btNew3:
                    case TBuildingType.btNew4:
                        break;
                    default:
                        throw new NotImplementedException("TFightActors.AddBuildings: type = " + LBuildingRecord.BuildingType);
                }
            }
            _pathSearcher.InitializeLandingGeodata();
        }
        /// <summary>
        /// Adds the unit to AllAttackUnits and AttackUnits under one id. A hero is also mapped by
        /// its owner; while an earlier hero's entry for that owner is still in the map,
        /// Dictionary.Add throws.
        /// </summary>
        public void AddAttackUnit(FightActionRecord action) {
            TFightUnitBase LUnit = AttackUnitsFactory.Instantiate(action, this, _fightInfo);
            LUnit.FightObjectId = AllAttackUnits.Add(LUnit);
            AttackUnits.Add(LUnit.FightObjectId, LUnit);
            if (LUnit.IsHero) {
                _attackHeroesMap.Add(action.owner, LUnit.FightObjectId);
            }
        }
        public void AddDefenseUnit(FightItemInfo item, TDefenseUnitLandingInfo landingInfo) {
            TFightUnitBase LUnit = DefenseUnitsFactory.Instantiate(item, this, landingInfo, _fightInfo);
            LUnit.FightObjectId = AllDefenseUnits.Add(LUnit);
            DefenseUnits.Add(LUnit.FightObjectId, LUnit);
        }
        /// <summary>
        /// Spells also receive the shared random source. Like units, they are kept in AllSpells and
        /// in the live Spells under one id.
        /// </summary>
        public void AddSpell(FightActionRecord action) {
            TFightSpellBase LSpell = SpellFactory.Instantiate(action, this, _fightInfo, _random);
            LSpell.FightObjectId = AllSpells.Add(LSpell);
            Spells.Add(LSpell.FightObjectId, LSpell);
        }
        /// <summary>
        /// The target is the live building under the action's coords, or -1 when there is none, and
        /// -1 is passed to SetTarget unchanged. The call does nothing when the owner has no mapped
        /// hero or that hero has left AttackUnits. Unlike GetHeroFightId, it leaves the map entry
        /// in place.
        /// </summary>
        public void SetHeroTarget(FightActionRecord action) {
            int LTargetId = GetBuildingByCoords(action.coords);
            int LAttackUnitId;
            if (!_attackHeroesMap.TryGetValue(action.owner, out LAttackUnitId)) {
                return;
            }
            TFightUnitBase LAttackUnit;
            if (!AttackUnits.TryGetValue(LAttackUnitId, out LAttackUnit)) {
                return;
            }
            LAttackUnit.SetTarget(LTargetId);
        }
        /// <summary>
        /// Adds each live actor's hash for this step, one category after another in a fixed order.
        /// Only live lists are hashed, so removed actors drop out of the hash.
        /// </summary>
        public void AddStepHash(FightHash hash, int step) {
            AttackUnits.AddStepHash(hash, step);
            DefenseUnits.AddStepHash(hash, step);
            Buildings.AddStepHash(hash, step);
            Traps.AddStepHash(hash, step);
            Spells.AddStepHash(hash, step);
            Walls.AddStepHash(hash, step);
        }
        /// <summary>
        /// Disposes every collection, which disposes the actors each one holds, and then drops all
        /// references, so the object cannot be used afterwards.
        /// </summary>
        public void Dispose() {
            AttackUnits.Dispose();
            AllAttackUnits.Dispose();
            DefenseUnits.Dispose();
            AllDefenseUnits.Dispose();
            AllBuildings.Dispose();
            Buildings.Dispose();
            DefenseBuildings.Dispose();
            Spells.Dispose();
            AllSpells.Dispose();
            Walls.Dispose();
            Traps.Dispose();
            AllTraps.Dispose();
            UnitsLandings.Clear();
            _buildingsMapping.Clear();
            UnitsLandings = null;
            AllAttackUnits = null;
            AttackUnits = null;
            AllDefenseUnits = null;
            DefenseUnits = null;
            AllBuildings = null;
            Buildings = null;
            DefenseBuildings = null;
            AllSpells = null;
            Spells = null;
            Walls = null;
            AllTraps = null;
            Traps = null;
            ResourcesGained = null;
            _fightContext = null;
            _pathSearcher = null;
            _fightDamages = null;
            _random = null;
            _actorsObjectId = null;
            _resources = null;
            _buildingFactory = null;
            _attackUnitFactory = null;
            _defenseUnitFactory = null;
            _wallsFactory = null;
            _trapFactory = null;
            _spellFactory = null;
        }

        /// <summary>
        /// Each factory is fetched from the fight context on first use and cached until Dispose
        /// clears it.
        /// </summary>
        protected TFightBuildingsFactory BuildingsFactory {
            get { return _buildingFactory ?? (_buildingFactory = _fightContext.Instance<TFightBuildingsFactory>()); }
        }
        
        protected TFightAttackUnitsFactory AttackUnitsFactory {
            get { return _attackUnitFactory ?? (_attackUnitFactory = _fightContext.Instance<TFightAttackUnitsFactory>()); }
        }
        
        protected TFightDefenseUnitsFactory DefenseUnitsFactory {
                	get { return _defenseUnitFactory ?? (_defenseUnitFactory = _fightContext.Instance<TFightDefenseUnitsFactory>()); }
                }
                
                protected TFightWallsFactory WallsFactory {
                	get { return _wallsFactory ?? (_wallsFactory = _fightContext.Instance<TFightWallsFactory>()); }
                }
                
                protected TFightTrapsFactory TrapFactory {
                	get { return _trapFactory ?? (_trapFactory = _fightContext.Instance<TFightTrapsFactory>()); }
                }
                
                protected TFightSpellsFactory SpellFactory {
                	get { return _spellFactory ?? (_spellFactory = _fightContext.Instance<TFightSpellsFactory>()); }
                }
                
                /// <summary>
                /// Groups the defender's units into one landing per building object id; each
                /// landing is created on first use and appended to UnitsLandings. Own heroes
                /// (ownerId equal to DefenderId) land at the building named by their objectId.
                /// Garrison units land at their own ObjectId, pool units at the command center, and
                /// march heroes and units at the clan castle.
                /// </summary>
                public void AddDefenseUnitsLandings() {
                	Dictionary<int, TFightDefenseUnitsLanding> LOidLandingMapping = new Dictionary<int, TFightDefenseUnitsLanding>();
                	Func<int, FightItemInfo, TFightDefenseUnitsLanding> LGetLandingByOid = delegate(int ABuildingOID, FightItemInfo LItemInfo) {
                		TFightDefenseUnitsLanding LResult;
                		if (!LOidLandingMapping.TryGetValue(ABuildingOID, out LResult)) {
                			// _buildingsMapping only knows buildings registered by AddBuilding, so
                			// the object id of a trap, wall, obstacle or absent building throws
                			// KeyNotFoundException here.
                			LResult = new TFightDefenseUnitsLanding(_buildingsMapping[ABuildingOID], this, _fightInfo);
                			LOidLandingMapping.Add(ABuildingOID, LResult);
                			UnitsLandings.Add(LResult);
                		}
                		return LResult;
                	};
                	// Returns the objectId of the first defender record of that type, or -1 when
                	// none exists.
                	Func<TBuildingType, int> LGetBuildingOidByType = delegate(TBuildingType AType) {
                		int LResult = -1;
                		foreach (FightBuildingRecord LBuilding in _fightInfo.Defender.buildings) {
                			if (_buildingRecordMap.GetBuildingRecord(LBuilding.id).BuildingType == AType) {
                				return LBuilding.objectId;
                			}
                		}
                		return LResult;
                	};
                	// Builds new FightItemInfo objects on every call, one for each defender unit
                	// whose belongsTo matches.
                	Func<TItemBelongsToType, List<FightItemInfo>> LGetUnitsInfo = delegate(TItemBelongsToType AType) {
                		List<FightItemInfo> LResult = new List<FightItemInfo>();
                		foreach (FightItemRecord LItem in _fightInfo.Defender.units) {
                			if (LItem.belongsTo == AType) {
                				LResult.Add(new FightItemInfo(LItem, TUserActionType.uatNone));
                			}
                		}
                		return LResult;
                	};
                	try {
                		foreach (FightHeroRecord LHero in _fightInfo.Defender.heroes) {
                			if (LHero.ownerId == _fightInfo.DefenderId) {
                				FightHeroInfo LHeroInfo = new FightHeroInfo(LHero);
                				LGetLandingByOid(LHero.objectId, LHeroInfo).AddUnits(LHeroInfo);
                			}
                		}
                		foreach (FightItemInfo LUnitInfo in LGetUnitsInfo(TItemBelongsToType.ibtGarrison)) {
                			LGetLandingByOid(LUnitInfo.ObjectId, LUnitInfo).AddUnits(LUnitInfo);
                		}
                		// With no command center this is -1, and the mapping lookup then throws if
                		// any pool unit exists.
                		int LPoolOid = LGetBuildingOidByType(TBuildingType.btCommandCenter);
                		foreach (FightItemInfo LUnitInfo in LGetUnitsInfo(TItemBelongsToType.ibtPool)) {
                			LGetLandingByOid(LPoolOid, LUnitInfo).AddUnits(LUnitInfo);
                		}
                		// Marches are handled only when the defender has any and a clan castle
                		// exists; both early returns still run the finally block.
                		if (!_fightInfo.Defender.HasMarches) {
                			return;
                		}
                		int LClanCastleOid = LGetBuildingOidByType(TBuildingType.btClanCastle);
                		if (LClanCastleOid < 0) {
                			return;
                		}
                		// March units are filtered once and then matched to each march by MarchId;
                		// march heroes are matched by belongsTo and marchId.
                		List<FightItemInfo> LMarchUnitsInfo = LGetUnitsInfo(TItemBelongsToType.ibtMarch);
                		foreach (FightMarchRecord LMarch in _fightInfo.Defender.marches) {
                			foreach (FightHeroRecord LHero in _fightInfo.Defender.heroes) {
                				if (LHero.belongsTo == TItemBelongsToType.ibtMarch && LHero.marchId == LMarch.marchId) {
                					FightHeroInfo LHeroInfo = new FightHeroInfo(LHero);
                					LGetLandingByOid(LClanCastleOid, LHeroInfo).AddUnits(LHeroInfo);
                				}
                			}
                			foreach (FightItemInfo LUnitInfo in LMarchUnitsInfo) {
                				if (LUnitInfo.MarchId == LMarch.marchId) {
                					LGetLandingByOid(LClanCastleOid, LUnitInfo).AddUnits(LUnitInfo);
                				}
                			}
                		}
                	} finally {
                		// Clears the local landing map on every exit path, including early returns
                		// and exceptions; the landings themselves stay in UnitsLandings.
                		LOidLandingMapping.Clear();
                	}
                }
    }
}
