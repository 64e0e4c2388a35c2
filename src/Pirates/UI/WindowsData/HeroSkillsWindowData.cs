/*
 * Carries the arguments for opening the hero skills window: a card id and card type fixed at
 * construction, and a path list that may be replaced later.
 */
using System.Collections.Generic;
using Common.Data;
using Pirates.Managers;
using Pirates.Types;

namespace Pirates.UI.WindowsData
{
    public class HeroSkillsWindowData : WindowData
    {
        private int _cardId;
        private CardType _type;
        private List<IdLevel> _path;

        /// <summary>
        /// Path defaults to null, so readers must handle null. The list reference is stored as
        /// given, so any later change the caller makes to that list shows through Path.
        /// </summary>
        public HeroSkillsWindowData(int cardId, CardType type, List<IdLevel> path = null)
        {
            _cardId = cardId;
            _type = type;
            _path = path;
        }

        public int CardId
        {
            get
            {
                return _cardId;
            }
        }

        public CardType CardType
        {
            get
            {
                return _type;
            }
        }

        public List<IdLevel> Path
        {
            get
            {
                return _path;
            }
            set
            {
                _path = value;
            }
        }
    }
}
