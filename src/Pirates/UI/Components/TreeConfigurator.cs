/*
 * Builds and caches the data for card research and skill trees: rows of leaves per category, plus
 * the connection lines and dots drawn between each card and the cards it requires. Config fills a
 * lookup of allowed line shapes and subscribes to localization, card manager and location events,
 * which only mark the cached data stale or refresh one category. GetItemsByCategory is the read
 * path: when the data is stale it first calls UpdateTree, which rebuilds every category's rows
 * with ConstructTypeByLevels and then adds connections with CreateItems and AddConnections.
 * _itemsById is shared by all categories, so a requirement can point to a card in another
 * category.
 */
using MVC.Configurations;
using Context;
using UnityEngine;
using System.Collections.Generic;
using Pirates.Managers;
using Pirates.Records;
using System.Linq;
using Injection;

namespace Pirates.UI.Components
{
	public class TreeConfigurator : IConfigurable
	{
		[Inject] private CardsRecordMap _cardsRecordMap;
		[Inject] private ResearchesRecordMap _researchesRecordMap;
		[Inject] private RequirementRecordMap RequirementRecordMap;
	    [Inject] private CardManager _cardManager;
        [Inject] private LocalizationManager _localizationManager;
        [Inject] private ValidationManager _validationManager;
        [Inject] private global::Utilities.ISpriteManager _spriteManager;
        [Inject] private Locations.LocationModel _locationModel;

		/// <summary>
		/// Category label, then row index, then that row's LevelData; filled only by UpdateTree.
		/// </summary>
		private Dictionary<string, Dictionary<int, LevelData>> _itemsByCathegory = new Dictionary<string, Dictionary<int, LevelData>>();
		/// <summary>
		/// Every leaf from every category, keyed by card id, so requirements can be found in any
		/// category; a duplicate id keeps the last leaf built.
		/// </summary>
		private Dictionary<int, LeafData> _itemsById = new Dictionary<int, LeafData>();

		/// <summary>
		/// Table of line shapes, filled once in Config and queried in AddConnections.
		/// </summary>
		private LeafConnectionCollection _collection;

        /// <summary>
        /// Set by the event handlers and consumed by GetItemsByCategory, which rebuilds the tree
        /// before reading when it is set.
        /// </summary>
        private bool _isNeedToUpdateData;
        /// <summary>
        /// True once UpdateTree has finished; OnResearchSkills ignores events while it is false,
        /// and OnSelectLocation clears it.
        /// </summary>
        private bool _treeCreated;

        /// <summary>
        /// Must run before any event fires or any category is read, because it creates _collection
        /// and wires the handlers; both flags start false, so reads return null from the empty
        /// cache until an event marks the data stale.
        /// </summary>
        public void Config(IContext context)
        {
			_collection = new LeafConnectionCollection();

			// Each entry maps a pair of leaves, described by row width and slot, to a line shape.
			// AddConnections calls GetKey with the requirement leaf first and the dependent leaf
			// second. The final argument is 0 for the Left and Right entries, 1 for the plain Top
			// and diagonal entries and 2 for the TopLarge entries.
			_collection.Register(ConnectionLinesType.Top, new LeafData{countInRow = 1, positionInRow = PositionInRow.Center}, new LeafData{countInRow = 1, positionInRow = PositionInRow.Center}, 1);
			_collection.Register(ConnectionLinesType.Top, new LeafData{countInRow = 1, positionInRow = PositionInRow.Center}, new LeafData{countInRow = 3, positionInRow = PositionInRow.Center}, 1);

			_collection.Register(ConnectionLinesType.Top, new LeafData{countInRow = 2, positionInRow = PositionInRow.Left}, new LeafData{countInRow = 2, positionInRow = PositionInRow.Left}, 1);
			_collection.Register(ConnectionLinesType.Top, new LeafData{countInRow = 2, positionInRow = PositionInRow.Right}, new LeafData{countInRow = 2, positionInRow = PositionInRow.Right}, 1);
			_collection.Register(ConnectionLinesType.Top, new LeafData{countInRow = 2, positionInRow = PositionInRow.Left}, new LeafData{countInRow = 3, positionInRow = PositionInRow.Left}, 1);
			_collection.Register(ConnectionLinesType.Top, new LeafData{countInRow = 2, positionInRow = PositionInRow.Right}, new LeafData{countInRow = 3, positionInRow = PositionInRow.Right}, 1);

			_collection.Register(ConnectionLinesType.Top, new LeafData{countInRow = 3, positionInRow = PositionInRow.Left}, new LeafData{countInRow = 3, positionInRow = PositionInRow.Left}, 1);
			_collection.Register(ConnectionLinesType.Top, new LeafData{countInRow = 3, positionInRow = PositionInRow.Left}, new LeafData{countInRow = 2, positionInRow = PositionInRow.Left}, 1);
			_collection.Register(ConnectionLinesType.Top, new LeafData{countInRow = 3, positionInRow = PositionInRow.Center}, new LeafData{countInRow = 3, positionInRow = PositionInRow.Center}, 1);
			_collection.Register(ConnectionLinesType.Top, new LeafData{countInRow = 3, positionInRow = PositionInRow.Center}, new LeafData{countInRow = 2, positionInRow = PositionInRow.Center}, 1);
			_collection.Register(ConnectionLinesType.Top, new LeafData{countInRow = 3, positionInRow = PositionInRow.Center}, new LeafData{countInRow = 1, positionInRow = PositionInRow.Center}, 1);
			_collection.Register(ConnectionLinesType.Top, new LeafData{countInRow = 3, positionInRow = PositionInRow.Right}, new LeafData{countInRow = 3, positionInRow = PositionInRow.Right}, 1);
			_collection.Register(ConnectionLinesType.Top, new LeafData{countInRow = 3, positionInRow = PositionInRow.Right}, new LeafData{countInRow = 2, positionInRow = PositionInRow.Right}, 1);
			_collection.Register(ConnectionLinesType.Left, new LeafData{countInRow = 3, positionInRow = PositionInRow.Left}, new LeafData{countInRow = 3, positionInRow = PositionInRow.Center}, 0);
			_collection.Register(ConnectionLinesType.Left, new LeafData{countInRow = 3, positionInRow = PositionInRow.Center}, new LeafData{countInRow = 3, positionInRow = PositionInRow.Right}, 0);
			_collection.Register(ConnectionLinesType.Right, new LeafData{countInRow = 3, positionInRow = PositionInRow.Center}, new LeafData{countInRow = 3, positionInRow = PositionInRow.Left}, 0);
			_collection.Register(ConnectionLinesType.Right, new LeafData{countInRow = 3, positionInRow = PositionInRow.Right}, new LeafData{countInRow = 3, positionInRow = PositionInRow.Center}, 0);

			_collection.Register(ConnectionLinesType.TopRight, new LeafData{countInRow = 1, positionInRow = PositionInRow.Center}, new LeafData{countInRow = 3, positionInRow = PositionInRow.Left}, 1);
			_collection.Register(ConnectionLinesType.TopRight, new LeafData{countInRow = 1, positionInRow = PositionInRow.Center}, new LeafData{countInRow = 2, positionInRow = PositionInRow.Left}, 1);

			_collection.Register(ConnectionLinesType.TopRight, new LeafData{countInRow = 2, positionInRow = PositionInRow.Right}, new LeafData{countInRow = 2, positionInRow = PositionInRow.Left}, 1);
			_collection.Register(ConnectionLinesType.TopRight, new LeafData{countInRow = 2, positionInRow = PositionInRow.Right}, new LeafData{countInRow = 3, positionInRow = PositionInRow.Center}, 1);
			_collection.Register(ConnectionLinesType.TopRight, new LeafData{countInRow = 3, positionInRow = PositionInRow.Right}, new LeafData{countInRow = 1, positionInRow = PositionInRow.Center}, 1);
			_collection.Register(ConnectionLinesType.TopRight, new LeafData{countInRow = 3, positionInRow = PositionInRow.Center}, new LeafData{countInRow = 3, positionInRow = PositionInRow.Left}, 1);
			_collection.Register(ConnectionLinesType.TopRight, new LeafData{countInRow = 3, positionInRow = PositionInRow.Right}, new LeafData{countInRow = 3, positionInRow = PositionInRow.Center}, 1);

			_collection.Register(ConnectionLinesType.TopLeft, new LeafData{countInRow = 1, positionInRow = PositionInRow.Center}, new LeafData{countInRow = 3, positionInRow = PositionInRow.Right}, 1);
			_collection.Register(ConnectionLinesType.TopLeft, new LeafData{countInRow = 1, positionInRow = PositionInRow.Center}, new LeafData{countInRow = 2, positionInRow = PositionInRow.Right}, 1);
			_collection.Register(ConnectionLinesType.TopLeft, new LeafData{countInRow = 2, positionInRow = PositionInRow.Left}, new LeafData{countInRow = 2, positionInRow = PositionInRow.Right}, 1);
			_collection.Register(ConnectionLinesType.TopLeft, new LeafData{countInRow = 2, positionInRow = PositionInRow.Left}, new LeafData{countInRow = 3, positionInRow = PositionInRow.Center}, 1);
			_collection.Register(ConnectionLinesType.TopLeft, new LeafData{countInRow = 3, positionInRow = PositionInRow.Left}, new LeafData{countInRow = 1, positionInRow = PositionInRow.Center}, 1);
			_collection.Register(ConnectionLinesType.TopLeft, new LeafData{countInRow = 3, positionInRow = PositionInRow.Left}, new LeafData{countInRow = 3, positionInRow = PositionInRow.Center}, 1);
			_collection.Register(ConnectionLinesType.TopLeft, new LeafData{countInRow = 3, positionInRow = PositionInRow.Center}, new LeafData{countInRow = 3, positionInRow = PositionInRow.Right}, 1);

			_collection.Register(ConnectionLinesType.TopRightLarge, new LeafData{countInRow = 3, positionInRow = PositionInRow.Right}, new LeafData{countInRow = 3, positionInRow = PositionInRow.Left}, 1);
			_collection.Register(ConnectionLinesType.TopRightLarge, new LeafData{countInRow = 2, positionInRow = PositionInRow.Right}, new LeafData{countInRow = 3, positionInRow = PositionInRow.Left}, 1);
			_collection.Register(ConnectionLinesType.TopRightLarge, new LeafData{countInRow = 3, positionInRow = PositionInRow.Right}, new LeafData{countInRow = 2, positionInRow = PositionInRow.Left}, 1);

			_collection.Register(ConnectionLinesType.TopLeftLarge, new LeafData{countInRow = 3, positionInRow = PositionInRow.Left}, new LeafData{countInRow = 3, positionInRow = PositionInRow.Right}, 1);
			_collection.Register(ConnectionLinesType.TopLeftLarge, new LeafData{countInRow = 2, positionInRow = PositionInRow.Left}, new LeafData{countInRow = 3, positionInRow = PositionInRow.Right}, 1);
			_collection.Register(ConnectionLinesType.TopLeftLarge, new LeafData{countInRow = 3, positionInRow = PositionInRow.Left}, new LeafData{countInRow = 2, positionInRow = PositionInRow.Right}, 1);

			_collection.Register(ConnectionLinesType.TopLargeLeft, new LeafData{countInRow = 1, positionInRow = PositionInRow.Center}, new LeafData{countInRow = 2, positionInRow = PositionInRow.Left}, 2);
			_collection.Register(ConnectionLinesType.TopLargeLeft, new LeafData{countInRow = 3, positionInRow = PositionInRow.Center}, new LeafData{countInRow = 3, positionInRow = PositionInRow.Left}, 2);

			_collection.Register(ConnectionLinesType.TopLargeRight, new LeafData{countInRow = 1, positionInRow = PositionInRow.Center}, new LeafData{countInRow = 2, positionInRow = PositionInRow.Right}, 2);
			_collection.Register(ConnectionLinesType.TopLargeRight, new LeafData{countInRow = 3, positionInRow = PositionInRow.Center}, new LeafData{countInRow = 3, positionInRow = PositionInRow.Right}, 2);

			_collection.Register(ConnectionLinesType.TopLargeTop, new LeafData{countInRow = 1, positionInRow = PositionInRow.Center}, new LeafData{countInRow = 1, positionInRow = PositionInRow.Center}, 2);
			_collection.Register(ConnectionLinesType.TopLargeTop, new LeafData{countInRow = 3, positionInRow = PositionInRow.Center}, new LeafData{countInRow = 3, positionInRow = PositionInRow.Center}, 2);
			_collection.Register(ConnectionLinesType.TopLargeTop, new LeafData{countInRow = 1, positionInRow = PositionInRow.Center}, new LeafData{countInRow = 3, positionInRow = PositionInRow.Center}, 2);
			_collection.Register(ConnectionLinesType.TopLargeTop, new LeafData{countInRow = 3, positionInRow = PositionInRow.Center}, new LeafData{countInRow = 1, positionInRow = PositionInRow.Center}, 2);

			// Only stale flags or single-category refreshes are produced here; the full rebuild
			// waits for the next read.
			_localizationManager.LocalizationChanged += OnLocalizationChange;            
            _cardManager.OnReset += OnResetSkills;
            _cardManager.OnResearch += OnResearchSkills;
            _locationModel.Loading += OnSelectLocation;

            _isNeedToUpdateData = false;
            _treeCreated = false;
        }

	    /// <summary>
	    /// Returns null, after logging an exception, when the label is not in the cache, for
	    /// example before the first rebuild or for a label with no records.
	    /// </summary>
	    public Dictionary<int, LevelData> GetItemsByCategory(string cathegory)
	    {
            if (_isNeedToUpdateData)
            {
                // The flag is cleared only after UpdateTree returns, so an exception during the
                // rebuild leaves it set and the next read tries again.
                UpdateTree();
                _isNeedToUpdateData = false;
            }
			Dictionary<int, LevelData> _levelDictionary;
			_itemsByCathegory.TryGetValue(cathegory, out _levelDictionary);

			if (_levelDictionary == null)
			{
				MVC.Log.Exception(new System.NullReferenceException("_levelDictionary for cathegory " + cathegory + " == null"));
				return null;
			}
			return _levelDictionary;
		}

		/// <summary>
		/// Runs AddConnections on every leaf of every row in one category. Existing line and dot
		/// lists are not cleared, so running it again adds only entries that are missing.
		/// </summary>
		void CreateItems(string cathegory)
		{
			Dictionary<int, LevelData> _levelDictionary;
			_itemsByCathegory.TryGetValue(cathegory, out _levelDictionary);
			if (_levelDictionary == null)
			{
				MVC.Log.Exception(new System.NullReferenceException("_levelDictionary for cathegory " + cathegory + " == null"));
				return;
			}
			foreach (var level in _levelDictionary.Values)
			{
				foreach (var card in level.leafs)
				{
					AddConnections(card);
				}
			}
		}

		/// <summary>
		/// Refreshes the leaf's level, max level and enabled state, then adds a line for each
		/// satisfied card requirement. The requirement leaf gets the dot at one end and this leaf
		/// gets the dot at the other. Example: if GetKey returns TopRight, GetDotType gives the
		/// requirement leaf a Bottom dot and this leaf a Top dot.
		/// </summary>
		void AddConnections(LeafData card)
		{
			var cardRecord = _cardsRecordMap.GetItemById(card.id);
			var level = _cardManager.GetLevelById(card.id);
			var maxLevel = cardRecord.MaxLevel;
			// Requirements are checked for raising the card to level 1, whatever its current
			// level.
			var requirements = Validate(card.id, 1);

			// Enabled is reset on each pass, so a requirement that has since become valid enables
			// the leaf again.
			card.enabled = true;
			card.level = level;
			card.maxLevel = maxLevel;
			foreach (var requirement in requirements)
			{
				var requirementItemRecord = requirement.RequirementItemRecord;
				// Only card requirements produce lines; other requirement types neither draw nor
				// disable.
				if (requirementItemRecord.type != Pirates.Types.RequirementType.Card)
					continue;
				if (!requirement.IsValid)
				{
					// A card requirement that is not met disables the leaf, and no line is drawn
					// to that requirement.
					card.enabled = false;
					continue;
				}

				LeafData requirementCard;
				_itemsById.TryGetValue(requirementItemRecord.id, out requirementCard);
				if (requirementCard == null)
				{
					MVC.Log.Exception(new System.NullReferenceException("requirementCard with id " + requirementItemRecord.id + " not found (from card " + card.id + ")"));
					continue;
				}
				// Only id and position fields are copied, which are the inputs GetKey receives.
				var connectionDataForKey = new LeafData
				{
					id = requirementItemRecord.id,
					countInRow = requirementCard.countInRow,
					rowIndex = requirementCard.rowIndex,
					positionInRow = requirementCard.positionInRow
				};

				var connectionType =
					_collection.GetKey(connectionDataForKey,
						new LeafData
						{
							id = card.id,
							countInRow = card.countInRow,
							rowIndex = card.rowIndex,
							positionInRow = card.positionInRow
						});
				var requirementDotType = GetDotType(connectionType, true);

				if (!requirementCard.connectionDots.Contains(requirementDotType) && requirementDotType != ConnectionDotsType.None)
				{				
					requirementCard.connectionDots.Add(requirementDotType);
				}

				var currentDotType = GetDotType(connectionType, false);
				// This leaf's dot is added only the first time this line shape appears on it,
				// which keeps repeat passes from adding a duplicate dot. Testing
				// requirementDotType here works because GetDotType returns None for both ends or
				// for neither.
				if (!card.connectionLines.Contains(connectionType) && requirementDotType != ConnectionDotsType.None)
				{
					card.connectionDots.Add(currentDotType);
				}
				if (! card.connectionLines.Contains(connectionType))
				{
					card.connectionLines.Add(connectionType);
				}
			}
		}

		/// <summary>
		/// All categories must be built before any connections are added, because AddConnections
		/// looks up requirement leaves across categories in _itemsById.
		/// </summary>
		void UpdateTree()
		{
			_itemsByCathegory.Clear();
			_itemsById.Clear();

            var researches = _researchesRecordMap.Researches;
			foreach (var category in researches)
			{
				var lData = ConstructTypeByLevels(category);
				// Dictionary.Add throws if a label appears twice, including once in Researches and
				// again in Skills.
				_itemsByCathegory.Add(category.label, lData);
			}
			var skills = _researchesRecordMap.Skills;
			foreach (var category in skills)
			{
                var lData = ConstructTypeByLevels(category);
				_itemsByCathegory.Add(category.label, lData);
			}

		    // Connections are added only for the labels in Categories; any label that was not
		    // built above is logged and skipped by CreateItems.
		    var categories = _researchesRecordMap.Categories;
            foreach (var category in categories)
			{
				CreateItems(category);
			}
        
            _treeCreated = true;
		}

		/// <summary>
		/// Returns the dot for one end of a line: the requirement's end when isRequirementCard is
		/// true, otherwise the dependent card's end. A Left line puts a Right dot on the
		/// requirement and a Left dot on the dependent card, and Right is the mirror of this. Every
		/// Top shape puts a Bottom dot on the requirement and a Top dot on the dependent card. Any
		/// other shape gives None.
		/// </summary>
		ConnectionDotsType GetDotType(ConnectionLinesType type, bool isRequirementCard)
		{
			var dotType = ConnectionDotsType.None;
			switch (type)
			{
				case ConnectionLinesType.Left:
					dotType = isRequirementCard ? ConnectionDotsType.Right : ConnectionDotsType.Left;
					break;
				case ConnectionLinesType.Right:
					dotType = isRequirementCard ? ConnectionDotsType.Left : ConnectionDotsType.Right;
					break;
				case ConnectionLinesType.Top:
				case ConnectionLinesType.TopRight:
				case ConnectionLinesType.TopLeft:
				case ConnectionLinesType.TopRightLarge:
				case ConnectionLinesType.TopLeftLarge:
				case ConnectionLinesType.TopLargeLeft:
				case ConnectionLinesType.TopLargeRight:
				case ConnectionLinesType.TopLargeTop:
					dotType = isRequirementCard ? ConnectionDotsType.Bottom : ConnectionDotsType.Top;
					break;
				default:
					break;
			}
			return dotType;
		}

        /// <summary>
        /// The validation manager fills the list through its out parameter; the false and empty
        /// filter arguments are passed through unchanged.
        /// </summary>
        private List<ValidationResult> Validate(int id, int level)
        {
            List<ValidationResult> requirements;
            _validationManager.Validate(Pirates.Types.GameObjectType.Card, Pirates.Types.GameActionType.ChangeLevel, id, level, false, RequirementItemFilter.Empty, out requirements);
            return requirements;
        }

        /// <summary>
        /// The tree is marked not created for every location, so research events are ignored until
        /// the next rebuild. A rebuild is requested only when the loaded location is the player's
        /// own, so for other locations reads keep returning the cached data.
        /// </summary>
        private void OnSelectLocation(Locations.Location location)
        {
            if (location.IsSelf)
            {
                _isNeedToUpdateData = true;
            }
            _treeCreated = false;
        }

        /// <summary>
        /// Names are localized while leaves are built, so the tree is rebuilt, with the new names,
        /// on the next read, but only while a location is selected.
        /// </summary>
        private void OnLocalizationChange()
        {
            if (_locationModel.Selected)
            {
                _isNeedToUpdateData = true;
            }     
        }

        private void OnResetSkills()
        {
            _isNeedToUpdateData = true;
        }

        /// <summary>
        /// The value argument is not used. Instead of a full rebuild, this refreshes levels,
        /// enabled states and connections for the one category that holds the card.
        /// </summary>
        private void OnResearchSkills(int id, bool value)
        {
            if (!_treeCreated)
            {
                return;
            }
            LeafData data;
            _itemsById.TryGetValue(id, out data);

	        // The key comes from the leaf's cathegory field, which ConstructTypeByLevels copies
	        // from the card entry's label.
	        var category = data != null ? data.cathegory : string.Empty;            
            if (string.IsNullOrEmpty(category))
            {
                MVC.Log.Exception(new System.NullReferenceException("no cathegory for card with id " + id));
                return;
            }
            CreateItems(category);
        }
        /// <summary>
        /// Groups one category's cards into rows by their level, turns each card into a LeafData
        /// and also registers it in _itemsById. Example: four cards at levels 0, 1, 1 and 1 give
        /// row 0 with countInRow 1 and row 1 with three leaves, each with countInRow 3.
        /// </summary>
        private Dictionary<int, LevelData> ConstructTypeByLevels(Pirates.Records.CardCategory category)
        {
			var result = new Dictionary<int, LevelData>();
            foreach (var card in category.cards)
            {
                // The count includes cards that are skipped below for a missing record, so their
                // row neighbours still count them when choosing a line shape.
                var columnCounter = category.cards.Count(x => x.level == card.level);
                // Levels fetched here can go stale; AddConnections fetches them again on each
                // connection pass.
                var lvl = _cardManager.GetLevelById(card.id);
                var record = _cardsRecordMap.GetItemById(card.id);
                if (record == null)
                {
                    MVC.Log.Exception(new System.NullReferenceException("no card record with id " + card.id));
                    continue;
                }
                var data = new LeafData
                {
                    id = card.id,
                    name = _localizationManager.Get(record.name),
                    cathegory = card.label,
                    image = _spriteManager.GetSprite(record.prefab),
                    icon = string.IsNullOrEmpty(record.icon) ? null : _spriteManager.GetSprite(record.icon),
                    showIcon = !string.IsNullOrEmpty(record.icon),
                    level = lvl,
                    maxLevel = record.MaxLevel,
                    rowIndex = card.level,
                    countInRow = columnCounter,
                    positionInRow = (PositionInRow)card.position,
                    connectionLines = new List<ConnectionLinesType>(),
                    connectionDots = new List<ConnectionDotsType>(),
                };

	            if (_itemsById.ContainsKey(data.id))
                {
	                _itemsById[data.id] = data;
                }
                else
                {
                    _itemsById.Add(data.id, data);
                }

                // The first card seen at a level creates its LevelData and takes that level's
                // connection records from the category; later cards at that level are only
                // appended to its leaf list.
                if (result.ContainsKey(card.level))
                {
                    LevelData itemData;
                    result.TryGetValue(card.level, out itemData);
                    if (itemData != null)
                    {
                        itemData.leafs.Add(data);
                    }
                }
                else
                {                   
                    var leafList = new List<LeafData>{ data };
                    var cardItems = new List<ResearchTreeRecord>();
                    cardItems.AddRange(category.connections.Where(x => x.level == card.level));                    
                    result.Add(card.level, new LevelData { level = card.level, connections = cardItems, leafs = leafList });                  
                }
            }
            return result;
		}  
	}
}
