using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Assets.Scripts
{
    /// <summary>
    /// One group of rows that SolrilioComponent sizes to a common height.
    /// </summary>
    [Serializable]
    public class SolrilioComponentItem
    {
        public List<LayoutElement> _compareItems;
    }
}
