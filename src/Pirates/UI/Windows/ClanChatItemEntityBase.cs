/*
 * Base type for chat list rows, holding the first-row flag and an overridable key.
 */
namespace Pirates.UI.Windows
{
    public class ClanChatItemEntityBase
    {
        public bool IsFirst;

        /// <summary>
        /// A plain settable property here. ClanChatItemEntity overrides it with a computed value.
        /// </summary>
        public virtual string HashKey { get; set; }
    }
}
