/*
 * Reports remaining and total time of one user march for a countdown, looking up the live map
 * march by id on each property read. Remaining time is zero when the march is gone or standing.
 * With the completion flag set, it is also zero once the march's go-back state differs from the
 * state captured at construction. Total time is the duration, negated while the march is going
 * back. The manager is injected, so an instance must be injected before its properties are read.
 */
using Locations.Components;
using Map;

namespace Pirates.UI.Windows
{
    public sealed class MarchProgressLogic : IRemainingTime
    {
        [Injection.Inject]
        private MapMarchManager _mapMarchManager;
        
        private readonly IMarchProgress _march;
        private MapMarch _mapMarch;
        private bool _isCompleteIfChangedStatus;
        private bool _isReturned;
        public MarchProgressLogic(IMarchProgress march, bool isCompleteIfChangedStatus = false)
        {
            _march = march;
            _isReturned = march.IsReturned;
            _isCompleteIfChangedStatus = isCompleteIfChangedStatus;
        }
        
        public bool CanComplete { get { return false; } }

        public float RemainingTime
        {
            get 
            {
                _mapMarch = _mapMarchManager.User.Get(_march.Id);
                if (_mapMarch == null)
                    return 0;
                if (_mapMarch.Status == MarchStatus.Standing)
                    return 0;
                var isReturned = _mapMarch.Status == MarchStatus.GoBack;
                // For example, if the logic is built while the march is outbound with the flag
                // set, the countdown reads zero as soon as the march turns back.
                if (_isCompleteIfChangedStatus && _isReturned != isReturned)
                    return 0;
                return _mapMarch.RemainingTime; 
            }
        }
        
        public float TotalTime 
        { 
            get
            {
                _mapMarch = _mapMarchManager.User.Get(_march.Id);
                return _mapMarch != null && _mapMarch.Status == MarchStatus.GoBack ? (float)(-_march.DurationTime) : (float)_march.DurationTime; 
            } 
        }
    }
}
