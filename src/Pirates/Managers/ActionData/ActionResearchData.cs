/*
 * Carries a research request for a card: its id, its category string and an instant flag.
 */
using Pirates.Managers.Actions;

namespace Pirates.Managers.ActionData
{
    public class ActionResearchData : Pirates.Managers.Actions.ActionData
    {

        public ActionResearchData(int cardId, string cathegory, bool instant)
        {
            CardId = cardId;
            Cathegory = cathegory;
            Instant = instant;
        }

        public int CardId
        {
            get;
            set;
        }

        public string Cathegory
        {
            get;
            set;
        }

        /// <summary>
        /// Not set by the constructor, so it stays 0 until a caller assigns it.
        /// </summary>
        public int Level
        {
            get;
            set;
        }

        public bool Instant
        {
            get;
            set;
        }
    }
}
