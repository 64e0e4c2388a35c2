/*
 * Observable row model for one march shown under an island. Through IMarchProgress it exposes the
 * id, created time and duration read straight from Info.
 */
using Core;
using Map;

namespace Pirates.UI.Models
{
    public sealed class MapNavigatorMarchModel : Observable, IMarchProgress
    {
        public MapNavigatorMarchModel() 
        { }
        
        public MapNavigatorMarchData Info { get; internal set; }

        /// <summary>
        /// Holds the time value and remaining-time label that the mediator's logic updates on each
        /// timer tick.
        /// </summary>
        public double CurrentTime { get; internal set; }

        public string LabelRemainingTime { get; internal set; }

        public string LabelName { get; internal set; }

        /// <summary>
        /// This and the next three properties read Info directly, so Info must be set before any of
        /// them is used.
        /// </summary>
        public int Id
        {
            get { return Info.Id; }
        }

        public double CreatedTime
        {
            get { return Info.CreatedTime; }
        }

        public double DurationTime
        {
            get { return Info.DurationTime; }
        }

        /// <summary>
        /// True only while the march status is GoBack.
        /// </summary>
        public bool IsReturned
        {
            get { return Info.Status == MarchStatus.GoBack; }
        }
    }
}
