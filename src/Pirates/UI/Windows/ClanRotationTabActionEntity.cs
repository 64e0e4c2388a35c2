/*
 * Content for the rotation actions tab: its rows and the text used when there are none.
 */
using System.Collections.Generic;

namespace Pirates.UI.Windows
{
    public class ClanRotationTabActionEntity
    {
        public List<ClanRotationActionEntity> Items;
        public string NoActions;
    }
}
