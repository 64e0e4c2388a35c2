/*
 * Holds the data for one rune entry in the rune selection window; an Id of -1 marks the empty
 * placeholder shown before any choice.
 */
using UnityEngine;
using Utilities;

namespace Pirates.UI.Entity
{
    public class SelectRuneWindowEntity
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public int Count { get; set; }
        public AsyncSprite IconSprite { get; set; }
        public AsyncSprite BackgroundSprite { get; set; }
        public int Level { get; set; }
        public string Description { get; internal set; }
    }
}
