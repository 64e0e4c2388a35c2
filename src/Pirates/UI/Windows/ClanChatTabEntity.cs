/*
 * Content for one chat tab: whether the player has a clan, label strings, and the row list shown
 * in order.
 */
using System.Collections.Generic;

namespace Pirates.UI.Windows
{
    public class ClanChatTabEntity
    {
        public bool HasClan;
        public string NoClan;
        public string NoMessages;
        public string Clan;
        public string DefaultInputText;
        /// <summary>
        /// The common tab mediator marks the first item as IsFirst before handing the list over.
        /// </summary>
        public List<ClanChatItemEntityBase> Items;
    }
}
