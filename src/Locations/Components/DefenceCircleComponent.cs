/*
 * Shows a range circle around a chosen building. SetActiveDefenceCircle sizes two renderers from
 * the building's range data, converts that data to world distance through the location's
 * converter, moves this object onto the building and activates the animated object. Passing false,
 * Initialize or Dispose deactivates it.
 */
using Locations.Logics;
using UnityEngine;
using UnityEngine.UI;

namespace Locations.Components
{
    public class DefenceCircleComponent: LocationLogic
    {
        [SerializeField]
        private Location _currentLocation;
        [SerializeField]
        private Animator _animationScale;

        [SerializeField]
        private Renderer _circleRenderer;

        [SerializeField]
        private Renderer _inSideCircle;
        
        [Range(0.1f, 1f)]
        [SerializeField]
        private float _animationSpeed = 0.3f;
        
        private Vector3 _currentScale;
        private Vector3 _startScale;
        private LocationBuilding _locationBuilding;

        /// <summary>
        /// Multiplier applied only to the outer circle's world radius.
        /// </summary>
        private float _circleRate = 1.08f;
        
        private void Awake()
        {
            if (_animationScale)
            {
                _animationScale.gameObject.SetActive(false);
            }

            _startScale = new Vector3(0f, 1f, 0f);
        }

        protected override void Initialize()
        {
            HideCircle();
        }

        public override void Dispose()
        {
            this.transform.parent = null;
            HideCircle();
        }

        private void SetCircle(LocationBuilding building)
        {
            if(!building) return;
            _locationBuilding = building;
            // Detaching first and setting the world position before reparenting leaves the circle
            // at the building's center, because changing Transform.parent keeps the world
            // position.
            this.transform.parent = null;
            var position = building.PositionCenter;
            position.y += 0.3f;
            this.transform.position = position;
            this.transform.parent = building.transform;
            
            var currentRangeWorldUnit = 0f;
            var triggerRangeWorldUnit = 0f;
            
            if(_currentLocation && _currentLocation.CurrentConverter != null)
            {
                var data = building.BuildingInfo;
                var minRangeLogicUnit = 0f;
                var maxRangeLogicUnit = 0f;
                // The outer radius uses the larger of maxRange and triggerRange, and the inner one
                // uses minRange. With maxRange 16 and triggerRange 12, range is 16 and 16 / 8 * 2
                // gives 4 logic units, which are converted and then multiplied by 1.08.
                var range = data != null ? Mathf.Max(data.maxRange, data.triggerRange) : 0;
                if (data != null)
                {
                    minRangeLogicUnit = data.minRange / 8f * 2f;
                    maxRangeLogicUnit = range / 8f * 2f;
                }
                
                currentRangeWorldUnit = _currentLocation.CurrentConverter.LogicToGameWorldDistance(maxRangeLogicUnit) * _circleRate;
                triggerRangeWorldUnit = _currentLocation.CurrentConverter.LogicToGameWorldDistance(minRangeLogicUnit);
            }
            // With no location or no converter, both radii stay 0, so the circles are scaled to
            // nothing on X and Y.
            _currentScale = new Vector3(currentRangeWorldUnit, currentRangeWorldUnit, 1f);
            _circleRenderer.gameObject.transform.localScale = _currentScale;
            
            if (_inSideCircle)
            {
                _inSideCircle.gameObject.transform.localScale = new Vector3(triggerRangeWorldUnit, triggerRangeWorldUnit, 1f);
            }
        }

        private void ShowCircle()
        {
            if (!_animationScale) return;
            // The animated object is reset to this scale every time it is shown, before it is
            // activated.
            _animationScale.transform.localScale = _startScale;
            _animationScale.speed = _animationSpeed;
            _animationScale.gameObject.SetActive(true); 
        }

        private void HideCircle()
        {
            if (!_animationScale) return;
            
            _animationScale.gameObject.SetActive(false);
        }

        public void SetActiveDefenceCircle(LocationBuilding building, bool flag)
        {
            if (!_circleRenderer) return;

            if (!flag)
            {
                HideCircle();
                return;
            }

            if (!building) return;

            SetCircle(building);
            ShowCircle();

            // The building gets a reference to this circle only after the circle has been shown
            // for it.
            building.DefenceCircle = this;
        }
    }
}
