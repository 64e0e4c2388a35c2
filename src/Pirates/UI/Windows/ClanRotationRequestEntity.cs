/*
 * Content for a request tab: its rows plus the text used when there are none.
 */
using System.Collections.Generic;

namespace Pirates.UI.Windows
{
    public class ClanRotationRequestEntity
    {
        public List<ClanRotationRequestItemEntity> Items;
        public string NoRequest;
    }
}
