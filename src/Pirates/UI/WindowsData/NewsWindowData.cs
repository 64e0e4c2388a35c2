/*
 * Holds the news window's input: all news entries with the selected entry's Id, and for each entry
 * its short and full texts, two sprites with matching destroy flags, its date and its read state.
 */
using Pirates.Managers;
using UnityEngine;

namespace Pirates.UI.WindowsData
{
    public class NewsWindowData : WindowData
    {
        public NewsData[] News { get; set; }
        public int IdSelectedNews { get; set; }
    }

    public class NewsData : OverrodeOperator
    {                
        public int Id { get; set; }
        public string NameShort { get; set; }
        public string Name { get; set; }
        public string DescriptionShort { get; set; }
        public string Description { get; set; }

        public Sprite ImageSmall { get; set; }
        public bool ImageSmallNeedToDestroy { get; set; }

        public Sprite Image { get; set; }
        public bool ImageNeedToDestroy { get; set; }

        public string Date { get; set; }

        public bool IsRead { get; set; }
    }
}
