/*
 * Groups research-tree entries into categories keyed by their label, with separate maps for
 * research categories and for skill categories, the latter also holding monster entries. Within a
 * category, card entries go to cards and non-card entries go to connections. Card entries are also
 * indexed by id. Queries then count cards per level or list connections per level within one
 * category, and report whether an id belongs to a skill or monster card. Parse must run before any
 * query gives results.
 */
namespace Pirates.Records
{
    #region using

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Pirates.Types;

    #endregion



    /// <summary>
    /// One node of a research or skill tree; isCard separates real cards from connection entries,
    /// and label names the category the node joins.
    /// </summary>
    public class ResearchTreeRecord
    {
        public string   label;
        public CardType type;
        public int      level;
        public int      id;
        public int      position;
        public bool     isCard;
    }

    /// <summary>
    /// All entries sharing one label: card entries in cards and non-card entries in connections;
    /// Parse always creates both lists, so neither is null for a parsed category.
    /// </summary>
    public class CardCategory
    {
        public string label;
        public List<ResearchTreeRecord> cards;
        public List<ResearchTreeRecord> connections;
    }

    public class ResearchesRecordMap
    {
        /// <summary>
        /// Ids of SKILL card entries, appended by Parse; Parse does not clear this list or the
        /// monster list, so repeated calls keep ids from earlier data.
        /// </summary>
        private          List<int>                            _skillIds                = new List<int>();
        private          List<int>                            _monsterSkillIds         = new List<int>();
        private readonly Dictionary<string, CardCategory>     _researches              = new Dictionary<string, CardCategory>(); //key res RS.rowXX
        private readonly Dictionary<string, CardCategory>     _skills                  = new Dictionary<string, CardCategory>(); //key res RS.rowXX
        /// <summary>
        /// Only card entries are indexed here, of any type; a duplicate card id makes
        /// Dictionary.Add throw during Parse.
        /// </summary>
        private readonly Dictionary<int, ResearchTreeRecord>  _researchesById          = new Dictionary<int, ResearchTreeRecord>();
        /// <summary>
        /// Gets one label per parsed entry, so a label repeats once for each entry carrying it, in
        /// input order.
        /// </summary>
        private readonly List<string>                         _allCategories           = new List<string>();

        /// <summary>
        /// Rebuilt on every access and sorted in descending string order.
        /// </summary>
        public List<string> SkillCathegories => _skills.Keys.OrderByDescending(x => x).ToList();
        public List<CardCategory> Skills
        {
            get
            {
                return _skills.Values.ToList();
            }
        }

        public List<CardCategory> Researches
        {
            get
            {
                return _researches.Values.ToList();
            }
        }

        public List<string> Categories
        {
            get
            {
                return _allCategories;
            }
        
        }
       
        /// <summary>
        /// Returns the category label of a card entry by id, or null when no card has that id;
        /// research, skill and monster cards all qualify.
        /// </summary>
        public string CategoryBySkillId( int id)
        {
            ResearchTreeRecord result = null;
            _researchesById.TryGetValue(id, out result);

            return result == null ? null : result.label;

        }
        
        public CardCategory ResearchesByCathegory(string value)
        {
            CardCategory result;
            _researches.TryGetValue(value, out result);
            return result;
        }
        
        public CardCategory SkillsByCathegory(string value)
        {
            CardCategory result;
            _skills.TryGetValue(value, out result);
            return result;
        }

        /// <summary>
        /// The type picks the skill or research map; MONSTER or any other type, or an unknown
        /// label, leaves the category null and the count 0. Example: cards at levels 1, 1, 2 give 2
        /// for level 1.
        /// </summary>
        public int GetCountInRow(CardType type, string cathegory, int level)
        {
            var result = 0;
            CardCategory cardCategory = null;
            if (type == CardType.SKILL)
                cardCategory = SkillsByCathegory(cathegory);
            if (type == CardType.RESEARCH)
                cardCategory = ResearchesByCathegory(cathegory);
                
            
            if (cardCategory != null)
            {
                foreach (var card in cardCategory.cards)
                {
                    if (card.level == level)
                        result++;
                }
            }

            return result;
        }

        /// <summary>
        /// Same category choice as GetCountInRow, but returns the connection entries at that level;
        /// an unknown category gives an empty list, never null.
        /// </summary>
        public List<ResearchTreeRecord> ConnectionsForLevel(CardType type, string cathegory, int level)
        {
            var result = new List<ResearchTreeRecord>();

            CardCategory cardCategory = null;
            if (type == CardType.SKILL)
                cardCategory = SkillsByCathegory(cathegory);
            if (type == CardType.RESEARCH)
                cardCategory = ResearchesByCathegory(cathegory);

            if (cardCategory != null)
            {
                foreach (var card in cardCategory.connections)
                {
                    if(card.level == level)
                        result.Add(card);
                }
            }
                
            return result;
        }

        public void Parse(ResearchTreeRecord[] data)
        {
            // Every call starts from empty maps so categories from earlier data don't mix with new
            // data; null data leaves them empty.
            _researchesById.Clear();
            _researches.Clear();
            _skills.Clear();
            _allCategories.Clear();

            if (data == null)
                return;

            // Each entry takes at most one of four branches, card or connection crossed with
            // research or skill/monster; card entries of other types reach only the id index, and
            // every entry reaches the label list.
            foreach (var researchTree in data)
            {
                if (researchTree.isCard)
                {
                    _researchesById.Add(researchTree.id, researchTree);
                }

                // The first entry with a new label creates its category; card A then card B, both
                // labelled X, give one category X with cards [A, B].
                if (researchTree.isCard && researchTree.type == CardType.RESEARCH)
                {
                    CardCategory result;
                    if (_researches.ContainsKey(researchTree.label))
                    {
                        _researches.TryGetValue(researchTree.label, out result);
                        if (result != null) result.cards.Add(researchTree);
                    }
                    else
                    {
                        var list = new List<ResearchTreeRecord>();
                        list.Add(researchTree);
                        _researches.Add(researchTree.label, new CardCategory{label = researchTree.label, cards = list, connections = new List<ResearchTreeRecord>()});
                    }
                }

                if (researchTree.isCard)
                    if (researchTree.type == CardType.SKILL || researchTree.type == CardType.MONSTER)
                    {
                        CardCategory result;
                        if (_skills.ContainsKey(researchTree.label))
                        {
                            _skills.TryGetValue(researchTree.label, out result);
                            if (result != null) result.cards.Add(researchTree);
                        }
                        else
                        {
                            var list = new List<ResearchTreeRecord>();
                            list.Add(researchTree);
                            _skills.Add(researchTree.label, new CardCategory{label = researchTree.label, cards = list, connections = new List<ResearchTreeRecord>()});
                        }

                        // MONSTER cards share the skill categories with SKILL cards but are
                        // tracked in their own id list.
                        if (researchTree.type == CardType.SKILL) _skillIds.Add(researchTree.id);
                        else _monsterSkillIds.Add(researchTree.id);
                    }

                if (!researchTree.isCard && researchTree.type == CardType.RESEARCH)
                {
                    CardCategory result;
                    if (_researches.ContainsKey(researchTree.label))
                    {
                        _researches.TryGetValue(researchTree.label, out result);
                        if (result != null) result.connections.Add(researchTree);
                    }
                    else
                    {
                        var list = new List<ResearchTreeRecord>();
                        list.Add(researchTree);
                        // A category first met through a connection starts with an empty cards
                        // list, so later cards with that label still append to it.
                        _researches.Add(researchTree.label, new CardCategory{label = researchTree.label, cards = new List<ResearchTreeRecord>(), connections = list});
                    }
                }

                if (!researchTree.isCard)
                    if (researchTree.type == CardType.SKILL || researchTree.type == CardType.MONSTER)
                    {
                        CardCategory result;
                        if (_skills.ContainsKey(researchTree.label))
                        {
                            _skills.TryGetValue(researchTree.label, out result);
                            if (result != null) result.connections.Add(researchTree);
                        }
                        else
                        {
                            var list = new List<ResearchTreeRecord>();
                            list.Add(researchTree);
                            _skills.Add(researchTree.label, new CardCategory{label = researchTree.label, cards = new List<ResearchTreeRecord>(), connections = list});
                        }
                    }

                // Added for every entry, including entries that join no category.
                _allCategories.Add(researchTree.label);
            }
        }

        /// <summary>
        /// True for ids recorded as SKILL or MONSTER cards; connection entries are never recorded.
        /// </summary>
        public bool IsSkill(int id) => IsMainSkill(id) || IsMonsterSkill(id);

        public bool IsMainSkill(int id) => _skillIds.Contains(id);
        
        public bool IsMonsterSkill(int id) => _monsterSkillIds.Contains(id);

        /// <summary>
        /// Clears only the two category maps; the id index, label list and skill id lists keep
        /// their contents.
        /// </summary>
        public void Dispose()
        {
            _researches.Clear();
            _skills.Clear();
        }
    }
}
