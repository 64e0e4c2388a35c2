/*
 * Data holder that pairs a bonus title with display strings keyed by int. It has no logic.
 */
using System.Collections.Generic;

namespace Pirates.UI.Entity
{
    public class InfoComplementBonusEntity
    {
        public InfoComplementBonusEntity()
        {
        }

        public string Title { get; set; }

        public Dictionary<int, string> Values { get; set; }
    }
}
